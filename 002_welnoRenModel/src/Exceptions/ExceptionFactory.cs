using System;
using System.Runtime.InteropServices;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Turns an error caught by a page into the one to show: a refused access, whether from
	/// .NET or from the mail engine through COM, becomes an AccessDeniedException, whose message
	/// is readable; any other error is returned as it is.
	/// </summary>
	public static class ExceptionFactory
	{
		/// <summary>
		/// E_ACCESSDENIED, the HRESULT of a COM call refused for lack of rights.
		/// </summary>
		private const int AccessDeniedErrorCode = unchecked((int)0x80070005);

		public static Exception GetException(Exception ex)
		{
			COMException comException = ex as COMException;
			if (ex is UnauthorizedAccessException
				|| (comException != null && comException.ErrorCode == AccessDeniedErrorCode))
				return new AccessDeniedException();

			return ex;
		}
	}
}
