using System;
using welnoRen.Resources;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Base of the model's own errors. The message is a resource, formatted with the given
	/// arguments when it is read, so it follows the culture of whoever shows it.
	/// </summary>
	[Serializable]
	public class WelnorenException : ApplicationException
	{
		private readonly string _resourceId;
		private readonly object[] _args;

		protected WelnorenException(string resourceId, params object[] args)
		{
			_resourceId = resourceId;
			_args = args;
		}

		public override string Message
		{
			get { return Resource.Format(_resourceId, _args); }
		}
	}
}
