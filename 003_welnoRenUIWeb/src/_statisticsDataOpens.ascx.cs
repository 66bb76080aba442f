/*
 * Supplies the open-tracking data list. The open count and rows come from the hosting TrackingPage
 * through its opens data filter and are cached per control instance. GetPagerCaption builds the
 * pager text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ActivePlus;
using welnoRen.Model.Tracking;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web {
    public partial class _statisticsDataOpens : StatisticsDataUserControl {

        private int? _opensCount;
        private IList<OpenAction> _opens;

        protected string GetPagerCaption() {
            // Record and page counts use N0, so 12345 shows as 12,345 under an English culture.
            return string.Format(Resource.GetString("TrackingDataOpensMessagesFmt"),
                                 _pager.RecordCount.ToString("N0"), _pager.PageCount.ToString("N0"));
        }

        protected int OpensCount {
            get {
                // Cached in the nullable field, so the count is queried once however often the
                // markup reads it.
                if (!_opensCount.HasValue) {
                    _opensCount = TrackingPage.GetOpensCount(TrackingPage.FilterBag.OpensDataFilter);
                }
                return _opensCount.Value;
            }
        }

        protected IList<OpenAction> Opens {
            get {
                if (_opens == null) {
                    _opens = TrackingPage.GetOpensData(TrackingPage.FilterBag.OpensDataFilter, TrackingPage.FirstMessage, TrackingPage.LastMessage);
                }
                return _opens;
            }
        }

    }
}
