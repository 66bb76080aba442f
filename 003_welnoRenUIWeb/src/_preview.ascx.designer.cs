namespace welnoRen.UI.Web {

    public partial class PreviewCtrl {

        protected global::System.Web.UI.HtmlControls.HtmlTableRow _trAnalysis;

        protected global::System.Web.UI.UpdatePanel SpamPanel;

        protected global::System.Web.UI.UpdateProgress UpdateProgress1;

        protected global::ActivePlus.Web.Controls.HtmlDiv _lblSpamAnalyzeDiv;

        protected global::AjaxControlToolkit.CollapsiblePanelExtender cpe;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::ActivePlus.Web.Controls.HtmlEncoder _lblSpamAnalyze;

        protected global::System.Web.UI.WebControls.Label _lblDetails;

        protected global::System.Web.UI.WebControls.ImageButton _imgExpandCollapse;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.ListBox _lstAttachments;

        protected global::welnoRen.UI.Web.Controls.RollOverButton _btnRefresh;

        protected global::welnoRen.UI.Web.Controls.RollOverButton _btnOpen;

        protected global::welnoRen.UI.Web.Controls.SendButton _btnTest;

        protected global::ActivePlus.Web.Controls.HtmlWhitespace HtmlWhiteSpace1;

        protected global::welnoRen.UI.Web.Controls.AntiSpamButton _btnCheckSpam;
    }
}
