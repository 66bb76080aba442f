using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a list is validated without a name.
	/// </summary>
	[Serializable]
	public class ListNameEmptyException : WelnorenException
	{
		public ListNameEmptyException()
			: base("ErrListNameEmpty")
		{
		}
	}
}
