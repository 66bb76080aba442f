/*
 * Sorted dictionary of hour statistics keyed by hour, enumerated in ascending order.
 */
using System.Collections.Generic;

namespace welnoRen.Model.Tracking
{
    public sealed class StatisticPerHourDictionary : SortedDictionary<int, HourStatistic>
    {
        public StatisticPerHourDictionary()
            : base()
        {
        }
    }
}
