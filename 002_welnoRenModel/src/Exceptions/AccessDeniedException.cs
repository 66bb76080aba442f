using System;
using System.IO;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when the user may not do or read something; with a file, the message names it.
	/// </summary>
	[Serializable]
	public class AccessDeniedException : WelnorenException
	{
		public AccessDeniedException()
			: base("ErrAccessDenied")
		{
		}

		public AccessDeniedException(FileInfo file)
			: base("ErrAccessDeniedFileFmt", file.FullName)
		{
		}
	}
}
