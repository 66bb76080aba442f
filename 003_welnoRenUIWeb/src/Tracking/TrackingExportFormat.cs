namespace welnoRen.UI.Web.Tracking
{
	/// <summary>
	/// Specifies the format the statistics are exported in.
	/// </summary>
	public enum TrackingExportFormat
	{
		/// <summary>
		/// Portable Document Format
		/// </summary>
		Pdf,

		/// <summary>
		/// Microsoft Excel 97-2003
		/// </summary>
		Excel,

		/// <summary>
		/// Microsoft Word 97-2003
		/// </summary>
		Word,

		/// <summary>
		/// XML Data
		/// </summary>
		Xml,

		/// <summary>
		/// Microsoft Access
		/// </summary>
		Access,

		/// <summary>
		/// Comma Separated Values
		/// </summary>
		Csv
	};
}
