namespace welnoRen.Model
{
	/// <summary>
	/// The content type identifies different different file content types used within the mailer contents lists.
	/// </summary>
	public enum FileContentType
	{
        /// <summary>
		/// Referenced file set content.
		/// </summary>
		File,
		/// <summary>
		/// Content that was retrieved from and Http(s) source and are not <see cref="FileFormat.Picture">pictures</see>.
		/// </summary>
		Http,
        /// <summary>
        /// Personalized is a special case used internally for client side personalization.
        /// </summary>
        Personalized
	}
}
