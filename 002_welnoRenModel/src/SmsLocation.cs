namespace welnoRen.Model
{
	/// <summary>
	/// Describes the place where is writed the message for Sms.
	/// </summary>
	public enum SmsLocation
	{
		/// <summary>
		/// The message is writed in the message body.
		/// </summary>
		Body,

		/// <summary>
		/// The message is writed in the message subject.
		/// </summary>
		Subject,

		/// <summary>
		/// The message is writed with the first portion in the subject and remain portion in the message body. 
		/// </summary>
		SubjectAndBody
	}
}
