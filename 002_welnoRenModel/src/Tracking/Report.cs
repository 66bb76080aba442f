using System;

namespace welnoRen.Model.Tracking
{
    ///<summary>
    ///<para>Object model for welnoRen / Tracking / Report.</para>
    ///</summary>
    public abstract class Report
    {
        #region Properties: protected member variables

        ///<summary>
        ///<para>The total number of messages in the report.</para>
        ///</summary>
        protected int? _totalMessages;

        ///<summary>
        ///<para>The report's instance of the welnoRen.Model.Tracking.Reports object.</para>
        ///</summary>
        protected Reports _owner;

        #endregion

        #region Properties: private member variables

        private readonly QueryStoreHelper _queryStoreHelper;

        #endregion

        #region Constructors

        ///<summary>
        ///<para>Creates a new instance of the welnoRen.Model.Tracking.Report object.</para>
        ///</summary>
        protected Report(Reports owner)
        {
            // Checked before use because the query helper is built from the owner's mailing.
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            _owner = owner;
            // One query helper per report, bound to the owner's mailing.
            _queryStoreHelper = new QueryStoreHelper(_owner.Mailing);
        }

        #endregion

        #region Properties: internal

        internal QueryStoreHelper Qsh
        {
            get
            {
                return _queryStoreHelper;
            }
        }
        #endregion

        #region Properties: public

        /// <summary>
        /// <para>Gets the report's owner.</para>
        /// </summary>
        public Reports Owner
        {
            get
            {
                return _owner;
            }
        }

        ///<summary>
        ///<para>Gets the total number of messages in the report.</para>
        ///</summary>
        public abstract int TotalMessages
        {
            get;
        }

        #endregion
    }
}
