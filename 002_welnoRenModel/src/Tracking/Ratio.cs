using System;

namespace welnoRen.Model.Tracking
{
    ///<summary>
    ///<para>Object model for welnoRen / Tracking / Ratio.</para>
    ///</summary>
    [Serializable]
    public sealed class Ratio
    {
        #region Properties: private and protected member variables

        private readonly float _value;

        #endregion

        #region Constructor: internal

        /// <summary>
        /// Holds a quotient computed elsewhere; when the divisor was zero this can be infinity or
        /// NaN.
        /// </summary>
        internal Ratio(float value)
        {
            _value = value;
        }

        #endregion

        #region Properties: public

        ///<summary>
        ///<para>Gets the ratio's value.</para>
        ///</summary>
        public float Value
        {
            get
            {
                return _value;
            }
        }

        #endregion
    }
}
