using System;
using welnoRen.Resources;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a string argument is null or empty; the message names the parameter.
	/// </summary>
	[Serializable]
	public class ArgumentEmptyException : ArgumentException
	{
		public ArgumentEmptyException(string paramName)
			: base(null, paramName)
		{
		}

		public override string Message
		{
			get { return Resource.Format("ErrArgumentEmptyFmt", ParamName); }
		}
	}
}
