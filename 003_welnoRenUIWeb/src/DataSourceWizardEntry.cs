namespace welnoRen.UI.Web
{
	/// <summary>
	/// Specifies the entry point inside the data source wizard
	/// </summary>
	public enum DataSourceWizardEntry
	{
		/// <summary>
		/// Creates a new receivers list.
		/// </summary>
		ReceiversList = 0,

		/// <summary>
		/// Creates a black list.
		/// </summary>
		BlackList = 1,

		/// <summary>
		/// Create an action action recorded within the rule system.
		/// </summary>
		RecordAction = 2,

		/// <summary>
		/// Create a condition to test against the database.
		/// </summary>
		RecordCondition = 3,

		/// <summary>
		/// Create newly data-source to store imported data.
		/// </summary>
		ImportData = 4,

		/// <summary>
		/// Edit the list proeprties
		/// </summary>
		ListProperties = 5
	}
}
