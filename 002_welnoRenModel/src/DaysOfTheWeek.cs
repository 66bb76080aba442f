namespace welnoRen.Model
{
	/// <summary>
	/// DaysOfTheWeek identifies the days of the week a schedule is active. OR the options together to specify days (Sun && Wed) etc
	/// </summary>
	[System.Flags]
	public enum DaysOfTheWeek : short
	{
		/// <summary>
		/// Each day is a separate bit, so Monday plus Friday is 2 | 32 = 34 and all seven days are
		/// 127.
		/// </summary>
		Sunday = 1,
		Monday = 2,
		Tuesday = 4,
		Wednesday = 8,
		Thursday = 16,
		Friday = 32,
		Saturday = 64

	}
}
