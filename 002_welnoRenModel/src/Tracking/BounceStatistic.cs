using System;

namespace welnoRen.Model.Tracking
{
	/// <summary>
	/// Represents a bounce statistic for a mailing.
	/// </summary>
	public sealed class BounceStatistic : Statistic, IComparable<BounceStatistic>
	{
		/// <summary>
		/// Initializes an BounceStatistic instance.
		/// </summary>
		internal BounceStatistic(string dsnStatusCode)
			: base(dsnStatusCode)
		{}

		/// <summary>
		/// Initializes an BounceStatistic instance.
		/// </summary>
		public BounceStatistic(int value, int total, string dsnStatusCode)
			: base(value, total, dsnStatusCode)
		{}

		/// <summary>
		/// Adds 2 bounce statistics.
		/// </summary>
		public static BounceStatistic operator +(BounceStatistic t1, BounceStatistic t2)
		{
			// Both operands must share one total, so the sum keeps a single base.
			if (t1._total != t2._total)
				throw new ApplicationException("Both BounceStatistic objects must have the same total.");

			// Example: 3 of 200 plus 4 of 200 gives 7 of 200. The left operand's status code is
			// kept.
			return new BounceStatistic(t1.Value + t2.Value, t1._total, t1._resource);
		}

		/// <summary>
		/// Gets the textual representation of the Statistic.
		/// </summary>
		/// <returns>DSN Status Code description.</returns>
		public override string ToString()
		{
			// _resource holds the DSN status code, which is mapped to its description.
			return ActivePlus.Net.Mail.DsnStatusCode.GetString(_resource);
		}

		/// <summary>
		/// Compare this BounceStatistic with another one.
		/// </summary>
		/// <param name="other">The BounceStatistic to compare with.</param>
		/// <returns>0 if the 2 statistics are the same, a value &lt; 0 if this object is "before" the given client and value &gt; 0 if this object is "after" the given object.</returns>
		public new int CompareTo(BounceStatistic other)
		{
			return base.CompareTo(other);
		}
	}
}
