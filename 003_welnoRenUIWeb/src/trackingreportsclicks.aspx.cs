/*
 * Clicks tracking report page listing per-domain click figures, capped at 100 domains, plus a
 * per-link legend repeater. DataBind binds the page, then the legend repeater. The repeater item
 * handler alternates _cssClass between two row classes for the row currently being bound.
 * PerDomain caches the result of FilterClicks, which keeps the first 100 domains. It folds the
 * unique and global click recurrence and the HTML, text and unspecified format counts of the rest
 * into a ReportOthers entry, each measured against the report's total message count.
 */
using System.Collections.Generic;
using welnoRen.Model.Tracking;
using welnoRen.Model.Tracking.Filtering;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public class trackingreportsclicks : welnoRen.UI.Web.Controls.TrackingBase
    {
        /// <summary>
        /// Row class of the item being bound; null before the first item.
        /// </summary>
        protected string _cssClass;
		private IList<KeyValuePair<string, DomainClicksReport>> _perDomain;
        protected TrackingWebPart TrackingWebPart;
        protected _statisticsFilter trkFilter;
        protected _trackingReportClicks trkClicks;
        protected Header Header1;
        protected NoItemContainerLabel NoItemContainerLabel1;
        protected System.Web.UI.WebControls.Repeater _rptPerLinkLegend;
        protected NoItemContainerLabel NoItemContainerLabel2;
        protected TrackingVerticalBar TrackingVerticalBar1;
        protected NoItemContainerLabel NoItemContainerLabel3;
        protected HtmlEncoder HtmlEncoder8;
        protected System.Web.UI.WebControls.Repeater rptDomain;

		public override void DataBind()
		{
			base.DataBind();
			_rptPerLinkLegend.DataBind();
		}

		protected void _rpt_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item || e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem)
			{
				// Flips on data items only: null gives rptitem, then rptaltitem, then rptitem
				// again; header and footer items leave it unchanged.
				_cssClass = _cssClass != "rptitem" ? "rptitem" : "rptaltitem";
			}
		}

		protected IList<KeyValuePair<string, DomainClicksReport>> PerDomain
		{
			get
			{
				if (_perDomain == null)
				{
					_perDomain = FilterClicks();
				}
				return _perDomain;
			}
		}

        private IList<KeyValuePair<string, DomainClicksReport>> FilterClicks()
        {
            const int ResultLimit = 100;
            // Capacity 101 leaves room for the 100 kept domains plus the Others entry.
            IList<KeyValuePair<string, DomainClicksReport>> _ret = new List<KeyValuePair<string, DomainClicksReport>>(ResultLimit + 1);
            int _i = 0;
            // The Others entry is built before the loop, and each overflow domain replaces its
            // statistics, so sums start from the values of a new DomainClicksReport.
            DomainClicksReport _other = new DomainClicksReport(ClicksReport.Owner, FilterBag.ClicksReportFilter);
            KeyValuePair<string, DomainClicksReport> _othersPair = new KeyValuePair<string, DomainClicksReport>(Resource.GetString("ReportOthers"), _other);
            // -1 marks the total as not yet read; it is loaded on the first domain, so an empty
            // report never reads it.
            int _total = -1;
            foreach (KeyValuePair<string, DomainClicksReport> _pair in ClicksReport.PerDomain)
            {
                if (_total == -1)
                    _total = ClicksReport.TotalMessages;
                if (_i >= ResultLimit)
                {
                    // Each Statistic is rebuilt rather than updated: the running value plus this
                    // domain's value, e.g. 12 unique clicks so far plus 5 gives 17, over the
                    // report-wide total.
                    _othersPair.Value.Recurrence.Unique = new Statistic(_othersPair.Value.Recurrence.Unique.Value
                        + _pair.Value.Recurrence.Unique.Value, _total);

                    _othersPair.Value.Recurrence.Global = new Statistic(_othersPair.Value.Recurrence.Global.Value
                        + _pair.Value.Recurrence.Global.Value, _total);

                    _othersPair.Value.Format.Html = new Statistic(_othersPair.Value.Format.Html.Value
                        + _pair.Value.Format.Html.Value, _total);

                    _othersPair.Value.Format.Text = new Statistic(_othersPair.Value.Format.Text.Value
                        + _pair.Value.Format.Text.Value, _total);

                    _othersPair.Value.Format.Unspecified = new Statistic(_othersPair.Value.Format.Unspecified.Value
                        + _pair.Value.Format.Unspecified.Value, _total);
                }
                else
                {
                    _i++;
                    _ret.Add(_pair);
                }
            }
            // Also appended with exactly 100 domains, then holding only its starting values.
            if (_i >= ResultLimit)
                _ret.Add(_othersPair);
            return _ret;
        }
    }
}
