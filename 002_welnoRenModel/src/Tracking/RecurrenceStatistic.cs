using System;

namespace welnoRen.Model.Tracking
{
    /// <summary>
    /// <para>Object model for welnoRen / Tracking / RecurrenceStatistic.</para>
    /// </summary>
    public sealed class RecurrenceStatistic
    {
        #region Constructors

        /// <summary>
        /// <para>Initializes an instance of welnoRen.Model.Tracking.RecurrenceStatistic.</para>
        /// </summary>
        public RecurrenceStatistic()
        {

        }

        /// <summary>
        /// <para>Initializes an instance of welnoRen.Model.Tracking.RecurrenceStatistic.</para>
        /// </summary>
        public RecurrenceStatistic(string globalResource, string uniqueResource) 
            : this()
        {
            // Both statistics start at zero value and total and carry only their caption resource.
            this._global = new Statistic(globalResource);
            this._unique = new Statistic(uniqueResource);
        }

        /// <summary>
        /// <para>Initializes an instance of welnoRen.Model.Tracking.RecurrenceStatistic.</para>
        /// </summary>
        public RecurrenceStatistic(int global, int unique, int baseGlobal, int baseUnique)
        {
            // These statistics carry no resource, so their text falls back to the type name.
            this._global = new Statistic(global, baseGlobal);
            this._unique = new Statistic(unique, baseUnique);
        }

        /// <summary>
        /// <para>Initializes an instance of welnoRen.Model.Tracking.RecurrenceStatistic.</para>
        /// </summary>
        public RecurrenceStatistic(int global, int unique, int baseValue, string globalResource, string uniqueResource)
            : this()
        {
            // Global and unique share one base, so their rates are comparable.
            this._global = new Statistic(global, baseValue, globalResource);
            this._unique = new Statistic(unique, baseValue, uniqueResource);
        }

        /// <summary>
        /// <para>Initializes an instance of welnoRen.Model.Tracking.RecurrenceStatistic.</para>
        /// </summary>
        public RecurrenceStatistic(Statistic global, Statistic unique)
            : this()
        {
            this._global = global;
            this._unique = unique;
        }

        #endregion

        #region Properties: private and protected member variables

        private Statistic _global;
        private Statistic _unique;

        #endregion

        #region Properties: public

        /// <summary>
        /// Gets or sets the global statistic.
        /// </summary>
        public Statistic Global
        {
            get
            {
                // A fresh zero statistic is returned but not stored, so setting its Value is lost
                // on the next read.
                if (_global == null)
                {
                    return new Statistic();
                }
                return _global;
            }
            set
            {
                _global = value;
            }
        }

        /// <summary>
        /// Gets or sets the unique statistic.
        /// </summary>
        public Statistic Unique
        {
            get
            {
                if (_unique == null)
                {
                    return new Statistic();
                }
                return _unique;
            }
            set
            {
                _unique = value;
            }
        }

        /// <summary>
        /// <para>Gets the global / unique ratio.</para>
        /// </summary>
        public Ratio Ratio
        {
            get
            {
                // Float division: 12 global over 8 unique gives 1.5; zero unique gives infinity or
                // NaN rather than an exception.
                return new Ratio((float)this.Global.Value / (float)this.Unique.Value);
            }
        }

        #endregion
    }
}
