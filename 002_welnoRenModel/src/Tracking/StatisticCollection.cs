/*
 * List of IStatistic values, so plain statistics and bounce dictionaries can sit side by side;
 * each constructor forwards to List<T>.
 */
using System.Collections.Generic;

namespace welnoRen.Model.Tracking
{
    public sealed class StatisticCollection : List<IStatistic>
    {
        #region Constructors

        public StatisticCollection()
            : base()
        {
        }

        public StatisticCollection(int capacity)
            : base(capacity)
        {
        }

        public StatisticCollection(IEnumerable<IStatistic> collection)
            : base(collection)
        {
        }

        #endregion
    }
}
