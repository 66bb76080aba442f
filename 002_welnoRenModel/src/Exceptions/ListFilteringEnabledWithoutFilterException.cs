using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when list filtering is switched on without any filter.
	/// </summary>
	[Serializable]
	public class ListFilteringEnabledWithoutFilterException : WelnorenException
	{
		public ListFilteringEnabledWithoutFilterException()
			: base("ErrListFilteringEnabledWithoutFilter")
		{
		}
	}
}
