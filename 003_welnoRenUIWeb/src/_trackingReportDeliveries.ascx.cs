/*
 * Feeds the deliveries report markup with the report and statistics held by the hosting
 * TrackingPage. Nothing is computed here.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ActivePlus;
using welnoRen.Model.Tracking;
using welnoRen.Model.Tracking.Filtering;
using ComponentArt.Charting;
using welnoRen.Resources;
using welnoRen.Model.Tracking.Conditions;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web {
    public partial class _trackingReportDeliveries : StatisticsReportUserControl {

        #region Properties

        protected DeliveriesReport Delivery {
            get { return TrackingPage.DeliveriesReport; }
        }

        protected StatisticCollection DeliveriesStatistics {
            get { return TrackingPage.DeliveriesStatistics; }
        }

        /// <summary>
        /// Gives the base report control the deliveries report filter from the page's filter bag,
        /// so it works on delivery data.
        /// </summary>
        protected override Filter Filter {
            get { return TrackingPage.FilterBag.DeliveriesReportFilter;  }
        }
    #endregion

    }
}
