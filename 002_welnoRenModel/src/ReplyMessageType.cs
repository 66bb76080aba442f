namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for ReplyMessageType.
	/// </summary>
	public enum ReplyMessageType
	{
		/// <summary>
		/// Text is a plain reply; Template builds the reply from a template.
		/// </summary>
		Text,
		Template
	}
}
