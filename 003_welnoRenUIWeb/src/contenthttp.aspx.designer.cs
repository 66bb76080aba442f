namespace welnoRen.UI.Web
{
    public partial class contenthttp
    {
        protected global::welnoRen.UI.Web.Controls.WebPart _wpItems;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden _ihDirty;
        protected global::System.Web.UI.WebControls.TextBox _txtUserName;
        protected global::System.Web.UI.WebControls.TextBox _txtPassword;
        protected global::welnoRen.UI.Web.Controls.CharsetDropDown _ddlCharset;
        protected global::System.Web.UI.WebControls.DropDownList _ddlEncoding;
        protected global::System.Web.UI.WebControls.Repeater _rpt;
        protected global::welnoRen.UI.Web.Controls.SaveBar _sb;
    }
}
