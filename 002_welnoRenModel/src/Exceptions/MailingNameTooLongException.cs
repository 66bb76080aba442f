using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a cleaned mailing name is longer than a name may be.
	/// </summary>
	[Serializable]
	public class MailingNameTooLongException : WelnorenException
	{
		public MailingNameTooLongException()
			: base("ErrMailingNameTooLong")
		{
		}
	}
}
