/*
 * Feeds the clicks report markup with the report and statistics that the hosting TrackingPage
 * already holds. Nothing is computed here.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ActivePlus;
using welnoRen.Model.Tracking.Filtering;
using welnoRen.Model.Tracking;
using welnoRen.Resources;

namespace welnoRen.UI.Web {
    public partial class _trackingReportClicks : UI.Web.Controls.StatisticsReportUserControl {

        protected ClicksReport Clicks {
            get { return TrackingPage.ClicksReport; }
        }

        protected StatisticCollection ClicksStatistics {
            get { return TrackingPage.ClicksStatistics; }
        }

        /// <summary>
        /// Gives the base report control the clicks report filter from the page's filter bag.
        /// </summary>
        protected override Filter Filter {
            get { return TrackingPage.FilterBag.ClicksReportFilter;  }
        }

    }
}
