namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for HttpFieldType.
	/// </summary>
	public enum HttpSingleFieldType
	{
		/// <summary>
		/// Picks where a single posted field gets its value; Constant uses a fixed value.
		/// </summary>
		RecordField,
		SessionItem,
		ServerVariable,
		Constant
	}
}
