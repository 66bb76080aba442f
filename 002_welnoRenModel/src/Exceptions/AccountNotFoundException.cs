using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a mailing is asked for in an account the user cannot see.
	/// </summary>
	[Serializable]
	public class AccountNotFoundException : WelnorenException
	{
		public AccountNotFoundException(string accountName)
			: base("ErrAccountNotFoundFmt", accountName)
		{
		}
	}
}
