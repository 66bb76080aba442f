using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a record cannot be written back; the reason is the message of the failure.
	/// </summary>
	[Serializable]
	public class CannotUpdateRecordException : WelnorenException
	{
		public CannotUpdateRecordException(string reason)
			: base("ErrCannotUpdateRecordFmt", reason)
		{
		}
	}
}
