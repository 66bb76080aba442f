namespace welnoRen.Model
{
	/// <summary>
	/// The SortOrder identifies the ordering of the records. 
	/// </summary>
	public enum SortOrder
	{
		/// <summary>
		/// Ascending sort order will sort the records from lowest value (e.g. A) to highest value (e.g. Z).
		/// </summary>
		Ascending,
		/// <summary>
		/// Descending sort order will sort the records from highest value (e.g. Z) to lowest value (e.g. A).
		/// </summary>
		Descending
	}
}
