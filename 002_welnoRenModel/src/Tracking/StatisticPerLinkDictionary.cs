/*
 * Sorted dictionary keyed by link statistics, ordered by LinkStatistic's default comparer.
 */
using System.Collections.Generic;

namespace welnoRen.Model.Tracking
{
    public sealed class StatisticPerLinkDictionary : SortedDictionary<LinkStatistic, string>
    {
        #region Constructors

        public StatisticPerLinkDictionary()
            : base()
        {
        }

        #endregion
    }
}
