namespace welnoRen.Model
{
	/// <summary>
	/// EditDataType identifies the validation data type for the EditBoxField.
	/// </summary>
	public enum EditDataType
	{
		/// <summary>
		/// Invalid Type Will always Fail Validation
		/// </summary>
		Invalid,
		/// <summary>
		/// Strings Type requires a length greater than zero.
		/// </summary>
		String,
		/// <summary>
		/// Date type conforms with string date data type that can be accepted by DateTime.
		/// </summary>
		Date,
		/// <summary>
		/// Time type conforms with string time data type that can be accepted by DateTime.
		/// </summary>
		Time,
		/// <summary>
		/// Numeric Data Type conforms with string data type that can be accepted by Integer.
		/// </summary>
		Numeric,
		/// <summary>
		/// Boolean Data Type conforms to string data type that can be accepted by Boolean.
		/// </summary>
		Boolean,
		/// <summary>
		/// Memo Data Type conforms to any non null string.
		/// </summary>
		Memo,
		/// <summary>
		/// None marks a value that is not a constant; DateTime, Computed and Hyperlink are
		/// kinds the pages test for that FieldType never gives.
		/// </summary>
		None,
		DateTime,
		Computed,
		Hyperlink
	}
}
