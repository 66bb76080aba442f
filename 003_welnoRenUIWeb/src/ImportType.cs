namespace welnoRen.UI.Web
{
	/// <summary>
	/// Specifies whether the user imports data from a file or
	/// manually typing them in a text box.
	/// </summary>
	public enum ImportType
	{
		/// <summary>
		/// The user is importing data from a file.
		/// </summary>
		File,
		
		/// <summary>
		/// The user is importing data from a text box.
		/// </summary>
		Text
	}
}
