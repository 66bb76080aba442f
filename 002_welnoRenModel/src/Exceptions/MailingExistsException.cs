using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a mailing is created under a name the account already uses.
	/// </summary>
	[Serializable]
	public class MailingExistsException : WelnorenException
	{
		public MailingExistsException()
			: base("ErrMailingExists")
		{
		}
	}
}
