using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a page needs a receivers list and the mailing has none.
	/// </summary>
	[Serializable]
	public class NoListException : WelnorenException
	{
		public NoListException()
			: base("ErrNoList")
		{
		}
	}
}
