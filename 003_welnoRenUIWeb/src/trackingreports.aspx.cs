/*
 * Deliveries tracking report page listing per-domain delivery results, capped at 100 domains.
 * PerDomain builds the list on first read and caches it for the page instance. FilterDeliveries
 * keeps the first 100 domains in the order the report yields them. Once that limit is reached it
 * sums the sent, failed, soft, hard and unspecified bounce counts of the remaining domains into
 * one extra entry named by the ReportOthers resource.
 */
using System.Collections.Generic;
using welnoRen.Model.Tracking;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public class trackingreports : welnoRen.UI.Web.Controls.TrackingBase
    {
        private IList<KeyValuePair<string, DomainDeliveriesReport>> _perDomain;
        protected TrackingWebPart TrackingWebPart;
        protected _statisticsFilter trkFilter;
        protected _trackingReportDeliveries trkDeliveries;
        protected System.Web.UI.WebControls.Repeater rptDomain;
        protected TrackingWebPart TrackingWebPart1;
        protected IList<KeyValuePair<string, DomainDeliveriesReport>> PerDomain
        {
            get
            {
                if (_perDomain == null)
                {
                    _perDomain = FilterDeliveries();
                }
                return _perDomain;
            }
        }
        private IList<KeyValuePair<string, DomainDeliveriesReport>> FilterDeliveries()
        {
            const int ResultLimit = 100;
            // Capacity 101 leaves room for the 100 kept domains plus the Others entry.
            IList<KeyValuePair<string, DomainDeliveriesReport>> _ret = new List<KeyValuePair<string, DomainDeliveriesReport>>(ResultLimit + 1);
            int _i = 0;
            // _total collects only the message counts of domains past the limit and becomes the
            // denominator of every Others statistic.
            int _total = 0;
            int _sent = 0;
            int _failed = 0;
            int _soft = 0;
            int _hard = 0;
            int _unspecified = 0;
            foreach (KeyValuePair<string, DomainDeliveriesReport> _pair in DeliveriesReport.PerDomain)
            {
                if (_total == -1)
                    _total = DeliveriesReport.TotalMessages;
                // Domains past the 100th are not listed; their counts go into the running sums,
                // e.g. with 103 domains the last 3 are folded into Others.
                if (_i >= ResultLimit)
                {
                    _total += _pair.Value.TotalMessages;
                    _sent += _pair.Value.Sent.Value;
                    _failed += _pair.Value.Failed.Value;
                    // Counts are summed across every bounce code, so Others keeps one total per
                    // bounce kind.
                    foreach (KeyValuePair<BounceStatistic, string> _kvp in _pair.Value.Bounced.Soft)
                        _soft += _kvp.Key.Value;
                    foreach (KeyValuePair<BounceStatistic, string> _kvp in _pair.Value.Bounced.Hard)
                        _hard += _kvp.Key.Value;
                    foreach (KeyValuePair<BounceStatistic, string> _kvp in _pair.Value.Bounced.Unspecified)
                        _unspecified += _kvp.Key.Value;
                    continue;
                }
                _i++;
                _ret.Add(_pair);
            }
            // Also true with exactly 100 domains, in which case an Others entry with zero counts
            // is still appended.
            if (_i >= ResultLimit)
            {
                DomainDeliveriesReport _other = new DomainDeliveriesReport(DeliveriesReport.Owner, this.FilterBag.DeliveriesReportFilter);
                KeyValuePair<string, DomainDeliveriesReport> _othersPair = new KeyValuePair<string, DomainDeliveriesReport>(Resource.GetString("ReportOthers"), _other);
                _othersPair.Value.Sent = new Statistic(_sent, _total);
                _othersPair.Value.Failed = new Statistic(_failed, _total);
                // The summed soft and hard bounces are stored under the fixed codes 4.0.0 and
                // 5.0.0, and unspecified bounces under an empty code.
                _othersPair.Value.Bounced.Soft.Add(new BounceStatistic(_soft, _total, "4.0.0"), "4.0.0");
                _othersPair.Value.Bounced.Hard.Add(new BounceStatistic(_hard, _total, "5.0.0"), "5.0.0");
                _othersPair.Value.Bounced.Unspecified.Add(new BounceStatistic(_unspecified, _total, string.Empty), string.Empty);
                _ret.Add(_othersPair);
            }
            return _ret;
        }
    }
}
