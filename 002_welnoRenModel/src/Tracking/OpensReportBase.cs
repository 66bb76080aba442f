using System;
using welnoRen.Model.Tracking.Filtering;
using welnoRen.Resources;

namespace welnoRen.Model.Tracking
{
    ///<summary>
    ///<para>Object model for welnoRen / Tracking / Report.</para>
    ///</summary>
    public abstract class OpensReportBase : Report
    {
        #region Properties: private and protected member variables

        private readonly OpensReportFilter _filter;

        #endregion

        #region Constructors

        ///<summary>
        ///</summary>
        protected OpensReportBase(Reports owner, OpensReportFilter filter)
            : base(owner)
        {
            _filter = filter;
        }

        #endregion

        #region Properties: protected

        ///<summary>
        ///<para>Gets the report's filter.</para>
        ///</summary>
        protected OpensReportFilter Filter
        {
            get
            {
                return _filter;
            }
        }

        #endregion

        #region Abstract Properties: public

        ///<summary>
        ///<para>Gets the report's recurrence statistics.</para>
        ///</summary>
        public abstract RecurrenceStatistic Recurrence
        {
            get;
            internal set;
        }

        ///<summary>
        ///<para>Gets the report's opens only statistics.</para>
        ///</summary>
        public abstract Statistic OpensOnly
        {
            get;
            set;
        }

        #endregion

        #region Concrete Properties: public

        /// <summary>
        /// <para>Gets the report's opens and clicks statistics</para>
        /// </summary>
        public Statistic OpensAndClicks
        {
            get
            {
                // The value is unique opens minus opens only, over unique opens: 100 unique and 70
                // opens only give 30 of 100.
                int value = Recurrence.Unique.Value - OpensOnly.Value;
                int total = Recurrence.Unique.Value;
                return new Statistic(value, total, "TrackingOpensAndClicks");
            }
        }

        ///<summary>
        ///<para>Gets the report's closed statistics.</para>
        ///</summary>
        public Statistic Closed
        {
            get
            {
                // The value is unique unopened messages over the total base of the unique
                // statistic: total 500 and 120 unique opens give 380 of 500.
                int value = Recurrence.Unique.Total - Recurrence.Unique.Value;
                int total = Recurrence.Unique.Total;
                return new Statistic(value, total, "TrackingOpensClosed");
            }
        }

        ///<summary>
        ///<para>Gets the total number of messages (target receivers - ! OptOuts !) in the report.</para>
        ///</summary>
        public override int TotalMessages
        {
            get
            {
                // The receiver count is fetched once per report and kept; later changes to the
                // owner's cache are not seen here.
                if (_totalMessages == null)
                {
                    // Goes through the owner's per-filter cache, so reports sharing an equal
                    // filter hash share one count.
                    _totalMessages = _owner.GetTotalReceivers(_filter);
                }
                return (int)_totalMessages;
            }
        }

        #endregion
    }
}
