/*
 * Supplies the click-tracking data list. The click count and rows come from the hosting
 * TrackingPage through its clicks data filter, and each is fetched at most once per control
 * instance. GetPagerCaption and GetLinkName format the pager text and each row's label.
 */
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using welnoRen.Model.Tracking;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using RadioButton=ActivePlus.Web.Controls.RadioButton;

namespace welnoRen.UI.Web {
    public partial class _statisticsDataClicks : StatisticsDataUserControl {

        private int? _clicksCount;
        private IList<ClickAction> _clicks;

        protected string GetPagerCaption() {
            // N0 adds group separators and no decimals, so 12345 records show as 12,345 under an
            // English culture.
            return string.Format(Resource.GetString("TrackingDataClicksMessagesFmt"),
                                 new object[] {_pager.RecordCount.ToString("N0"), _pager.PageCount.ToString("N0")});
        }

        protected static string GetLinkName(object obj) {
            Click click = obj as Click;
            if (click == null) return null;
            // Uses the URL when the click has no name; items that are not a Click give null.
            return !string.IsNullOrEmpty(click.Name) ? click.Name : click.Url;
        }

        protected int ClicksCount {
            get {
                // Cached in the nullable field, so repeated binding expressions query the page
                // only once.
                if (!_clicksCount.HasValue) {
                    _clicksCount = TrackingPage.GetClicksCount(TrackingPage.FilterBag.ClicksDataFilter);
                }
                return _clicksCount.Value;
            }
        }

        protected IList<ClickAction> Clicks {
            get {
                if (_clicks == null) {
                    // The page's FirstMessage and LastMessage bounds are passed along with the
                    // filter.
                    _clicks = TrackingPage.GetClicksData(TrackingPage.FilterBag.ClicksDataFilter, TrackingPage.FirstMessage, TrackingPage.LastMessage);
                }
                return _clicks;
            }
        }

    }
}
