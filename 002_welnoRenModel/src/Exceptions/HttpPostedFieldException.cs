using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a posted HTTP field is left incomplete; the reason names the missing part and
	/// picks the message, e.g. ErrHttpPostedFieldEmptyName.
	/// </summary>
	[Serializable]
	public class HttpPostedFieldException : WelnorenException
	{
		public HttpPostedFieldException(HttpPostedFieldExceptionReason reason)
			: base("ErrHttpPostedField" + reason)
		{
		}
	}
}
