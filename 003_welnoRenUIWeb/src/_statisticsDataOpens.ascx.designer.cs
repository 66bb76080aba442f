namespace welnoRen.UI.Web {

    public partial class _statisticsDataOpens {

        protected global::welnoRen.UI.Web.Controls.WelnorenPager _pager;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder1;

        protected global::System.Web.UI.WebControls.Repeater _rpt;
    }
}
