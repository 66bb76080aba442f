/*
 * Sorted by Statistic.CompareTo: highest value first, then by text on ties.
 */
using System.Collections.Generic;

namespace welnoRen.Model.Tracking
{
    public sealed class StatisticDictionary : SortedDictionary<Statistic, string>
    {
        public StatisticDictionary()
            : base()
        {
        }
    }
}
