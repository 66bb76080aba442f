namespace welnoRen.Model
{
	/// <summary>
	/// The ContentEncoding enumeration identifies the underlying encoding of the content. Currently only HTML and Text may be used as HTML rules are applied to ensure compliance (i.e. UTF-8).
	/// </summary>
	public enum ContentEncoding
	{
		/// <summary>
		/// Automatic selection of encoding.
		/// </summary>
		Automatic, 
		/// <summary>
		/// The listed values after Automatic name a fixed transfer encoding to use instead of
		/// automatic selection.
		/// </summary>
		Base64,
		QuotedPrintable,
		Text8Bit
	}

}
