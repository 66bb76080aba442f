using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a mailing name is empty once cleaned of the characters a name cannot hold.
	/// </summary>
	[Serializable]
	public class MailingNameEmptyException : WelnorenException
	{
		public MailingNameEmptyException()
			: base("ErrMailingNameEmpty")
		{
		}
	}
}
