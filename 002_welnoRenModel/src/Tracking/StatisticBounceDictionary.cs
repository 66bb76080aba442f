/*
 * Sorted dictionary keyed by bounce statistics that also acts as a single IStatistic by summing
 * its keys. The private Statistic property folds every key into Statistic.Empty with the +
 * operator, and Value and Rate read from that sum. The two + operators sum the keys of two
 * dictionaries, or add one dictionary's keys onto an existing statistic, and return a plain
 * Statistic rather than a dictionary.
 */
using System.Collections.Generic;
using welnoRen.Resources;

namespace welnoRen.Model.Tracking
{
    public sealed class StatisticBounceDictionary : SortedDictionary<BounceStatistic, string>, IStatistic
    {
        private readonly string _resource;

        public StatisticBounceDictionary()
        {
        }

        ///<summary>
        ///<para>Initialize a new instance of the welnoRen.Model.Tracking.StatisticBounceDictionary object.</para>
        ///</summary>
        internal StatisticBounceDictionary(string resource)
            : this()
        {
            // Only this constructor sets the resource; all the others leave it null, so ToString
            // falls back to the base type name.
            _resource = resource;
        }

        public StatisticBounceDictionary(IComparer<BounceStatistic> comparer)
            : base(comparer)
        {
        }

        public StatisticBounceDictionary(IDictionary<BounceStatistic, string> dictionary)
            : base(dictionary)
        {
        }

        public StatisticBounceDictionary(IDictionary<BounceStatistic, string> dictionary, IComparer<BounceStatistic> comparer)
            : base(dictionary, comparer)
        {
        }

        public static Statistic operator +(StatisticBounceDictionary t1, StatisticBounceDictionary t2)
        {
            // With no keys in either dictionary, neither loop runs and the shared Statistic.Empty
            // instance is returned.
            Statistic result = Statistic.Empty;
            foreach (BounceStatistic bs in t1.Keys)
            {
                result += bs;
            }
            foreach (BounceStatistic bs in t2.Keys)
            {
                result += bs;
            }
            return result;
        }

        public static Statistic operator +(Statistic t1, StatisticBounceDictionary t2)
        {
            // When t2 has no keys, t1 itself is returned.
            Statistic result = t1;
            foreach (BounceStatistic bs in t2.Keys)
            {
                result += bs;
            }
            return result;
        }

        private Statistic Statistic
        {
            get
            {
                // Rebuilt on every access, so each read of Value or Rate walks all keys again; an
                // empty dictionary yields Statistic.Empty, giving Value 0 and Rate 0.
                Statistic total = Statistic.Empty;
                foreach (BounceStatistic bs in this.Keys)
                {
                    total += bs;
                }
                return total;
                
            }
        }

        public int Value
        {
            get { return Statistic.Value; }
        }

        public float Rate
        {
            get { return Statistic.Rate; }
        }

        public string Text
        {
            get
            {
                return ToString();
            }
        }

        ///<summary>
        ///<para>Returns a string containging the statistic's resourced description.</para>
        ///</summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(_resource))
            {
                return base.ToString();
            }
            else
            {
                return Resource.GetString(_resource);
            }
        }
    }
}
