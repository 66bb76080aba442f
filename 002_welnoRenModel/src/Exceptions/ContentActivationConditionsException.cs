using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a content is made conditional without any condition.
	/// </summary>
	[Serializable]
	public class ContentActivationConditionsException : WelnorenException
	{
		public ContentActivationConditionsException()
			: base("ErrContentActivationConditions")
		{
		}
	}
}
