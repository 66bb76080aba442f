namespace welnoRen.Model
{
	/// <summary>
	/// What the mailer does when signing or encrypting a message fails. The S/MIME page posts
	/// the numeric value.
	/// </summary>
	public enum ActionOnError
	{
		Ignore,
		AbortMail,
		AbortMailing
	}
}
