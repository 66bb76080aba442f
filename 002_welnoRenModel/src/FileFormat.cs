namespace welnoRen.Model
{
	/// <summary>
	/// File format specifies how the message contents (text or html) should be encoded within the outgoing mime message. The enumeration identifies MIME content type of the file contained within the content. 
	/// </summary>
    /// <remarks> 
    /// <para>Determination of the content type is done by the extension contained within the file name.</para>
    /// </remarks>
    /// <para>FileFormat helps the client application understand the type of Content contained within the Contents collection of a <see cref="Document" />.
    /// </para>
	public enum FileFormat
	{
		/// <summary>
		/// Not Initialized or Invalid File Format (Will Cause Errors if Not Handled)
		/// </summary>
		Unknown, 
		/// <summary>
		/// Encoded as text/plain (RTF or PlainText)
		/// </summary>
		Text, 
		/// <summary>
		/// Encoded as text/html (HTML)
		/// </summary>
		Html,
        /// <summary>
        /// File Contains PDF
        /// </summary>
        Pdf,
        /// <summary>
        /// File Contains Zip
        /// </summary>
        Zip,
        /// <summary>
        /// File Contains Picture data.
        /// </summary>
        Picture,
        /// <summary>
        /// The content was retrieved from an http source.
        /// </summary>
        Http,
        /// <summary>
        /// The content is personalized by client.
        /// </summary>
        Personalized
	}

}
