/*
 * Base user control for statistics repeaters. It alternates a CSS class between data rows and
 * gives typed, cached access to the host page as a TrackingBase.
 */
using System.Web.UI.WebControls;

namespace welnoRen.UI.Web.Controls
{
    public class StatisticsDataUserControl : System.Web.UI.UserControl
    {
        TrackingBase trackingPage;

        private string _itemClass = "rptitem";

        /// <summary>
        /// Repeater raises ItemDataBound after a row's own binding expressions run, so the first
        /// row reads "rptitem" and the toggle then gives "rptaltitem" to the next row. Header,
        /// footer and separator rows leave the class unchanged.
        /// </summary>
        protected void _rpt_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                this._itemClass = (this._itemClass == "rptitem") ? "rptaltitem" : "rptitem";
            }
        }

        protected string ItemClass
        {
            get
            {
                return this._itemClass;
            }
        }

        protected TrackingBase TrackingPage
        {
            get
            {
                if (this.trackingPage == null)
                {
                    // The cast throws if the host page does not derive from TrackingBase.
                    this.trackingPage = (TrackingBase)this.Page;
                }
                return this.trackingPage;
            }
        }
    }
}
