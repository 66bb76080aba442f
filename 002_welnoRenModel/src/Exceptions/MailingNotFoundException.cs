using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a mailing to rename is not among the account's mailings.
	/// </summary>
	[Serializable]
	public class MailingNotFoundException : WelnorenException
	{
		public MailingNotFoundException(string mailingName)
			: base("ErrMailingNotFoundFmt", mailingName)
		{
		}
	}
}
