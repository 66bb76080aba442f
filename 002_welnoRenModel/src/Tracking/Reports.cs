/*
 * Creates report objects for one mailing and caches, per filter, the receiver counts those reports
 * share. Each Get...Report call builds a new report bound to this instance. GetTotalReceivers goes
 * through GetCachedValues, which creates a Values object the first time a filter's hash is seen
 * and then reuses it, so its lazily loaded counts are queried once per hash.
 */
using System;
using welnoRen.Model.Tracking.Filtering;

namespace welnoRen.Model.Tracking
{
	using Filtering;
    ///<summary>
    ///<para>Object model for welnoRen / Tracking / Reports.</para>
    ///</summary>
    public sealed class Reports
    {
        #region Properties: member variables

        private readonly IntegerValueCacheDictionary _cachedValues;
        private readonly Mailing _mailing;
        #endregion

        #region Constructors

        internal Reports(Mailing mailing)
        {
            _cachedValues = new IntegerValueCacheDictionary();
            _mailing = mailing;
        }

        #endregion

        #region Properties: public

        public Mailing Mailing
        {
            get
            {
                return _mailing;
            }
        }
        #endregion

        #region Methods: public

        public DeliveriesReport GetDeliveriesReport(DeliveriesReportFilter filter)
        {
            return new DeliveriesReport(this, filter);
        }

        public OpensReport GetOpensReport(OpensReportFilter filter)
        {
            return new OpensReport(this, filter);
        }

        public ClicksReport GetClicksReport(Filter filter)
        {
            return new ClicksReport(this, filter);
        }

        public int GetTotalReceivers(Filter filter)
        {
            return GetCachedValues(filter).ReceiversCount;
        }

        #endregion

        #region Methods: internal

        internal Values GetCachedValues(Filter filter)
        {
            // The cache key is the filter's hash code alone, so any two filters with the same hash
            // share one Values entry and its already loaded counts.
            int hash = filter.GetHashCode();
            if (!_cachedValues.ContainsKey(hash))
            {
                _cachedValues.Add(hash, new Values(filter, _mailing));
            }
            return _cachedValues[hash];
        }

        #endregion

    }
}
