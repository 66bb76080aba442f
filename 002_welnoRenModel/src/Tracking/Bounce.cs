using ActivePlus.Net.Mail;
using welnoRen.Resources;

namespace welnoRen.Model.Tracking
{
	/// <summary>
	/// Represents a bounce statistic.
	/// </summary>
	public class Bounce : IStatistic
	{
		/// <summary>
		/// Each bucket is created on first access and carries the resource key for its display
		/// name.
		/// </summary>
		private StatisticBounceDictionary _soft;
		private StatisticBounceDictionary _hard;
		private StatisticBounceDictionary _unspecified;

		/// <summary>
		/// Gets soft bounces.
		/// </summary>
		public StatisticBounceDictionary Soft
		{
			get
			{
				if (_soft == null)
					_soft = new StatisticBounceDictionary("TrackingStatisticSoftBounces");
				return _soft;
			}
		}

		/// <summary>
		/// Gets hard bounces.
		/// </summary>
		public StatisticBounceDictionary Hard
		{
			get
			{
				if (_hard == null)
					_hard = new StatisticBounceDictionary("TrackingStatisticHardBounces");
				return _hard;
			}
		}

		/// <summary>
		/// Gets unspecified bounces.
		/// </summary>
		public StatisticBounceDictionary Unspecified
		{
			get
			{
				if (_unspecified == null)
					_unspecified = new StatisticBounceDictionary("TrackingStatisticUnspecifiedBounces");
				return _unspecified;
			}
		}

		/// <summary>
		/// Gets the total bounce.
		/// </summary>
		private Statistic Total
		{
			// The three buckets are summed on every read, so Value and Rate each recompute the
			// total.
			get { return Soft + Hard + Unspecified; }
		}

		/// <summary>
		/// Gets the associated value from the default enum.
		/// </summary>
		public int Value
		{
			get { return Total.Value; }
		}

		/// <summary>
		/// Gets the rate of this type.
		/// </summary>
		public float Rate
		{
			get { return Total.Rate; }
		}

		/// <summary>
		/// Gets the textual representation of this value.
		/// </summary>
		public string Text
		{
			get { return ToString(); }
		}

		/// <summary>
		/// Adds a Statistic to this Bounce statistic.
		/// </summary>
		/// <param name="statusCode">DSN Status Code.</param>
		/// <param name="statistic">Bounce statistic to add.</param>
		internal void Add(string statusCode, BounceStatistic statistic)
		{
			// The DSN class digit picks the bucket: 4.x.x transient goes to soft, 5.x.x permanent
			// goes to hard, and anything else goes to unspecified. A null code throws.
			if (statusCode.StartsWith("4."))
				Soft.Add(statistic, statusCode);
			else if (statusCode.StartsWith("5."))
				Hard.Add(statistic, statusCode);
			else
				Unspecified.Add(statistic, statusCode);
		}

		/// <summary>
		/// Gets the textual representation of this bounce.
		/// </summary>
		/// <returns>The textual value.</returns>
		public override string ToString()
		{
			return Resource.GetString("TrackingStatisticBounces");
		}
	}
}
