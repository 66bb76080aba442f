/*
 * Opens tracking report page listing per-domain open figures, capped at 100 domains. PerDomain
 * computes the list with FilterOpens on first read and caches it for the page instance.
 * FilterOpens keeps the first 100 domains in report order and folds the unique opens, global opens
 * and opens-only counts of the rest into one entry named by the ReportOthers resource.
 */
using System.Collections.Generic;
using welnoRen.Model.Tracking;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public class trackingreportsopens : welnoRen.UI.Web.Controls.TrackingBase
    {
        private IList<KeyValuePair<string, DomainOpensReport>> _perDomain;
        protected TrackingWebPart TrackingWebPart;
        protected _statisticsFilter trkFilter;
        protected _trackingReportOpens trkOpens;
        protected Header Header1;
        protected NoItemContainerLabel NoItemContainerLabel1;
        protected HtmlEncoder HtmlEncoder39;
        protected HtmlEncoder HtmlEncoder34;
        protected HtmlEncoder HtmlEncoder1;
        protected HtmlEncoder HtmlEncoder36;
        protected HtmlEncoder HtmlEncoder6;
        protected HtmlEncoder HtmlEncoder8;
        protected System.Web.UI.WebControls.Repeater rptDomain;
        protected TrackingWebPart TrackingWebPart1;
        protected IList<KeyValuePair<string, DomainOpensReport>> PerDomain
        {
            get
            {
                if (_perDomain == null)
                {
                    _perDomain = FilterOpens();
                }
                return _perDomain;
            }
        }
        private IList<KeyValuePair<string, DomainOpensReport>> FilterOpens()
        {
            const int ResultLimit = 100;
            // Capacity 101 leaves room for the 100 kept domains plus the Others entry.
            IList<KeyValuePair<string, DomainOpensReport>> _ret = new List<KeyValuePair<string, DomainOpensReport>>(ResultLimit + 1);
            int _i = 0;
            DomainOpensReport _other = new DomainOpensReport(OpensReport.Owner, this.FilterBag.OpensReportFilter);
            KeyValuePair<string, DomainOpensReport> _othersPair = new KeyValuePair<string, DomainOpensReport>(Resource.GetString("ReportOthers"), _other);
            // -1 marks the total as not yet read; it is loaded on the first domain, so an empty
            // report never reads it.
            int _total = -1;
            foreach (KeyValuePair<string, DomainOpensReport> _pair in OpensReport.PerDomain)
            {
                if (_total == -1)
                    _total = OpensReport.TotalMessages;
                if (_i >= ResultLimit)
                {
                    // Unique opens sum both values and totals of the folded domains, e.g. 3 of 40
                    // plus 2 of 10 gives 5 of 50, while global opens and opens-only are measured
                    // against the report-wide total.
                    _othersPair.Value.Recurrence.Unique = new Statistic(_othersPair.Value.Recurrence.Unique.Value + _pair.Value.Recurrence.Unique.Value
                        , _othersPair.Value.Recurrence.Unique.Total + _pair.Value.Recurrence.Unique.Total);
                    _othersPair.Value.Recurrence.Global = new Statistic(_othersPair.Value.Recurrence.Global.Value + _pair.Value.Recurrence.Global.Value, _total);
                    _othersPair.Value.OpensOnly = new Statistic(_othersPair.Value.OpensOnly.Value + _pair.Value.OpensOnly.Value, _total);
                }
                else
                {
                    _i++;
                    _ret.Add(_pair);
                }
            }
            // Reached with 100 or more domains; with exactly 100 the Others entry keeps its
            // starting values.
            if (_i >= ResultLimit)
                _ret.Add(_othersPair);
            return _ret;
        }
    }
}
