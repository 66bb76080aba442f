using welnoRen.Model.Tracking.Filtering;

namespace welnoRen.Model.Tracking
{
	using Filtering;
    ///<summary>
    ///<para>Object model for welnoRen / Tracking / Values.</para>
    ///</summary>
    public sealed class Values
    {
        #region Properties: private member variables

        private readonly Filter _filter;

        private readonly QueryStoreHelper _qsh;

        private int? _abortedCount;
        private int? _deliveredCount;
        #endregion

        #region Constructors

        // internal constructor
        internal Values(Filter filter, Mailing mailing)
        {
            _filter = filter;

            // Each Values has its own query helper for the mailing.
            _qsh = new QueryStoreHelper(mailing);
        }
        #endregion

        #region Properties: public

        ///<summary>
        ///<para>Gets the total number of receivers for the selected statistic.</para>
        ///</summary>
        public int ReceiversCount
        {
            get
            {
                // Receivers count both aborted and delivered messages; the first read runs up to
                // two queries.
                return AbortedCount + DeliveredCount;
            }
        }

        ///<summary>
        ///<para>Gets the number of aborted messages and marks the property as loaded.</para>
        ///</summary>
        public int AbortedCount
        {
            get
            {
                if (_abortedCount == null)
                {
                    // Queried once and kept; the count does not refresh for the life of this
                    // object.
                    _abortedCount = _qsh.GetCount("StatisticsAbortedCount", _filter, "MessageCount");
                }
                return (int)_abortedCount;
            }
        }

        ///<summary>
        ///<para>Gets the number of sent messages and marks the property as loaded.</para>
        ///</summary>
        public int DeliveredCount
        {
            get
            {
                if (_deliveredCount == null)
                {
                    _deliveredCount = _qsh.GetCount("StatisticsSentCount", _filter, "MessageCount");
                }
                return (int)_deliveredCount;
            }
        }
        #endregion
    }
}
