using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a rule names a list the mailing no longer has.
	/// </summary>
	[Serializable]
	public class ListNotFoundException : WelnorenException
	{
		public ListNotFoundException(string listName)
			: base("ErrListNotFoundFmt", listName)
		{
		}
	}
}
