/*
 * Page header for the delivery tracking page, set up with the message icon and the resource key
 * TrackingDeliveriesHdr.
 */
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
    #region · Header page ·
    #region HeaderTrackingDeliveries
    public class HeaderTrackingDeliveries : Header
    {
        #region ctor
        public HeaderTrackingDeliveries()
        {
            Icon = Image.MessageIcon;
            Resource = "TrackingDeliveriesHdr";
        }
        #endregion
    }
    #endregion
    #endregion
}
