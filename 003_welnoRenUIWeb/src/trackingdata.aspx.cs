/*
 * Tracking page class that declares its page controls and adds no logic beyond TrackingBase.
 */
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public class trackingdata : welnoRen.UI.Web.Controls.TrackingBase
    {
        protected TrackingWebPart TrackingWebPart;
        protected _statisticsFilter trkFilter;
        protected TrackingWebPart TrackingWebPart1;
    }
}
