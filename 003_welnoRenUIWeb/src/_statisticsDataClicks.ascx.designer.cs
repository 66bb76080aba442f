namespace welnoRen.UI.Web {

    public partial class _statisticsDataClicks {

        protected global::welnoRen.UI.Web.Controls.WelnorenPager _pager;

        protected global::System.Web.UI.WebControls.Repeater _rpt;
    }
}
