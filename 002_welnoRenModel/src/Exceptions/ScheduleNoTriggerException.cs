using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a schedule with an action is saved without a trigger.
	/// </summary>
	[Serializable]
	public class ScheduleNoTriggerException : WelnorenException
	{
		public ScheduleNoTriggerException()
			: base("ErrScheduleNoTrigger")
		{
		}
	}
}
