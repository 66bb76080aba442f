using System;
using welnoRen.Resources;
using welnoRen.Model;

namespace welnoRen.Model.Tracking
{
    ///<summary>
    ///<para>Object model for welnoRen / Tracking / Statistic.</para>
    ///</summary>
    public class Statistic : IStatistic, IComparable<Statistic>, ICloneable
    {
        #region Properties: static member variables

        ///<summary>
        ///<para>Returns an empty welnoRen.Model.Tracking.Statistic instance.</para>
        ///</summary>
        public static readonly Statistic Empty = new Statistic();

        #endregion

        #region Properties: protected member variables

        ///<summary>
        ///<para>The statistic's absolute value.</para>
        ///</summary>
        protected int _value;

        ///<summary>
        ///<para>The statistic's total value.</para>
        ///</summary>
        protected int _total;

        ///<summary>
        ///<para>The resource (for language support) for the statistics.</para>
        ///</summary>
        protected string _resource;

        #endregion

        #region Constructors

        internal Statistic()
        {
            _value = 0;
            _total = 0;
        }

        ///<summary>
        ///<para>Initialize a new instance of the welnoRen.Model.Tracking.Statistic object.</para>
        ///</summary>
        public Statistic(int value, int total)
        {
            _value = value;
            _total = total;
        }

        ///<summary>
        ///<para>Initialize a new instance of the welnoRen.Model.Tracking.Statistic object.</para>
        ///</summary>
        internal Statistic(string resource)
            : this()
        {
            _resource = resource;
        }

        ///<summary>
        ///<para>Initialize a new instance of the welnoRen.Model.Tracking.Statistic object.</para>
        ///</summary>
        internal Statistic(int value, int total, string resource)
            : this(value, total)
        {
            _resource = resource;
        }

        #endregion

        #region Methods: operator overloads

        public static Statistic operator +(Statistic t1, Statistic t2)
        {
            // Empty is an identity: adding it returns the other operand itself, not a copy.
            if (t1 as Statistic == Empty)
            {
                return t2;
            }
            else if (t2 as Statistic == Empty)
            {
                return t1;
            }
            else
            {
                // Only statistics over the same base may be summed; the result keeps the left
                // operand's total and caption.
                if (t1._total != t2._total)
                    throw new ApplicationException(Resource.GetString("ErrStatisticTotal"));
                // 3 of 50 plus 4 of 50 gives 7 of 50.
                return new Statistic(t1._value + t2._value, t1._total, t1._resource);
            }
        }

        #endregion

        #region Properties: public

        ///<summary>
        ///<para>Gets or sets the statistic's absolute value.</para>
        ///</summary>
        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        ///<summary>
        ///<para>Gets the statistic's relative value.</para>
        ///</summary>
        public float Rate
        {
            get
            {
                float rate = 0;
                // Zero or negative value or total yields a rate of 0 instead of dividing.
                if (_value > 0 && _total > 0)
                {
                    // 25 of 200 gives 0.125.
                    rate = (float)_value / (float)_total; ;
                }
                return rate;
            }
        }

        /// <summary>
        /// Gets or sets the total.
        /// </summary>
        public int Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
            }
        }

        /// <summary>
        /// <para>Gets the text.</para>
        /// </summary>
        public string Text
        {
            get
            {
                return ToString();
            }
        }

        #endregion

        #region Methods: public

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

        public int CompareTo(Statistic other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // Negated so larger values sort first; ties are broken by the localized caption text.
            int compareResult = -_value.CompareTo(other._value);
            if (compareResult == 0)
            {
                // Ordering depends on the current culture's captions, so sorted dictionaries keyed
                // by Statistic can reorder between languages.
                compareResult = Text.CompareTo(other.Text);
            }
            return compareResult;
        }

        /// <summary>
        /// Creates a shallow copy of the instance.
        /// </summary>
        public object Clone()
        {
            // Only the three fields are copied, so the clone's Value and Total can be changed
            // independently.
            return MemberwiseClone();
        }
        #endregion

    }
}
