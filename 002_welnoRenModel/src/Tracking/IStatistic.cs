using System;

namespace welnoRen.Model.Tracking
{
    #region IStatistic

    /// <summary>
    /// Summary description for ITrackingStatistic.
    /// </summary>
    public interface IStatistic
    {
        /// <summary>
        /// Value is the raw count; Rate is that count as a share of its total, and Text is its
        /// display form.
        /// </summary>
        int Value { get; }
        float Rate { get; }
        String Text { get; }
    }

    #endregion
}
