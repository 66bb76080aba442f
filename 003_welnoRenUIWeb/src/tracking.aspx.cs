/*
 * Tracking report page that holds the delivery, open and click report controls between two
 * tracking web parts.
 */
using welnoRen.Model;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public class tracking : TrackingBase
    {
        protected TrackingWebPart TrackingWebPart;
        protected _trackingReportDeliveries trkDeliveries;
        protected _trackingReportOpens trkOpens;
        protected _trackingReportClicks trkClicks;
        protected TrackingWebPart TrackingWebPartBottom;
    }
}
