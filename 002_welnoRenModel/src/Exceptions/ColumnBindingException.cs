using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when the column bindings of a list are not valid; the caller names the message
	/// resource.
	/// </summary>
	[Serializable]
	public class ColumnBindingException : WelnorenException
	{
		public ColumnBindingException(string resourceId, params object[] args)
			: base(resourceId, args)
		{
		}
	}
}
