namespace welnoRen.UI.Web
{
    public partial class contentadd
    {
        protected global::System.Web.UI.WebControls.TextBox _txtName;
        protected global::System.Web.UI.WebControls.TextBox _txtDescription;
        protected global::ActivePlus.Web.Controls.ImageRadioButton _rbNew;
        protected global::System.Web.UI.WebControls.ListBox _lstFileExtensions;
        protected global::ActivePlus.Web.Controls.ImageRadioButton _rbHttp;
        protected global::welnoRen.UI.Web.Controls.UriTextBox _txtUrl;
        protected global::ActivePlus.Web.Controls.ImageCheckBox _chkWebContentProtected;
        protected global::welnoRen.UI.Web.Controls.HtmlEncoder _lblUserName;
        protected global::System.Web.UI.WebControls.TextBox _txtUserName;
        protected global::welnoRen.UI.Web.Controls.HtmlEncoder _lblPassword;
        protected global::System.Web.UI.WebControls.TextBox _txtPassword;
        protected global::ActivePlus.Web.Controls.ImageRadioButton _rbExisting;
        protected global::welnoRen.UI.Web.Controls.WelnorenFileBrowser _fb;
        protected global::ActivePlus.Web.Controls.ImageRadioButton _rbExistingNetwork;
        protected global::welnoRen.UI.Web.Controls.TextBox _txtExistingNetwork;
        protected global::ActivePlus.Web.Controls.ImageRadioButton _rbPersonalized;
        protected global::welnoRen.UI.Web.Controls.TextBox _txtPersonalized;
        protected global::welnoRen.UI.Web.Controls.SaveBar _sb;
    }
}
