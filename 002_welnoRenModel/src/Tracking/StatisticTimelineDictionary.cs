/*
 * Sorted dictionary keyed by DateTime, so enumeration runs in chronological order.
 */
using System;
using System.Collections.Generic;

namespace welnoRen.Model.Tracking
{
    public sealed class StatisticTimelineDictionary : SortedDictionary<DateTime, DateTimeStatistic>
    {
        public StatisticTimelineDictionary()
            : base()
        {
        }
    }
}
