namespace welnoRen.Model
{
	/// <summary>
	/// Describes the separator is writed between the subject and the body.
	/// </summary>
	public enum SmsSeparator
	{
		/// <summary>
		/// The separator is a "\r\n".
		/// </summary>
		CarriageReturn,

		/// <summary>
		/// The separator is a " ".
		/// </summary>
		Space
	}
}
