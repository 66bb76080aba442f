namespace welnoRen.Model
{
	/// <summary>
	/// Column types offered when a column is added to a list; ColumnFactory maps each one to a
	/// Jet DDL type name.
	/// </summary>
	public enum ColumnDataType
	{
		Text,
		Memo,
		DateTime,
		Byte,
		SmallInteger,
		Integer,
		LongInteger,
		Single,
		Double,
		Guid,
		Currency,
		AutoNumber,
		Boolean
	}
}
