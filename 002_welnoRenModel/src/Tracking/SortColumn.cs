/*
 * Pairs a data column with a sort order, both set in the constructor and exposed only through
 * getters, so the pair does not change after creation.
 */
using System;
using welnoRen.Model.Data;

namespace welnoRen.Model.Tracking
{
    ///<summary>
    ///<para>Object model for welnoRen / Tracking / SortColumn.</para>
    ///</summary>
    [Serializable]
    public class SortColumn
    {
        #region Properties: member variables

        /// <summary>
        /// Assigned only in the constructor, though not declared readonly.
        /// </summary>
        private Column _column;
        private SortOrder _order;

        #endregion

        #region Constructors

        public SortColumn(Column column, SortOrder order)
        {
            _column = column;
            _order = order;
        }

        #endregion

        #region Properties: public

        public Column Column
        {
            get
            {
                return _column;
            }
        }

        public SortOrder Order
        {
            get
            {
                return _order;
            }
        }

        #endregion

    }
}
