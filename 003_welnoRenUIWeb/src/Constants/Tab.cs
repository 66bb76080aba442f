namespace welnoRen.UI.Web.Constants
{
	/// <summary>
	/// Contains the tab name used in the application.
	/// </summary>
	public static class Tab
	{
		/// <summary>
		/// Tab names are lower-case strings, so they must match the markup exactly.
		/// </summary>
		public const string General = "general";
		public const string StatisticsOpens = "statisticsopens";
		public const string StatisticsClicks = "statisticsclicks";
	}
}
