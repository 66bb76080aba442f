using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a trigger repeats at an interval that is not shorter than the repeat duration.
	/// </summary>
	[Serializable]
	public class ScheduleRepeatIntervalGreaterOrEqualThanDurationException : WelnorenException
	{
		public ScheduleRepeatIntervalGreaterOrEqualThanDurationException()
			: base("ErrScheduleRepeatIntervalGreaterOrEqualThanDuration")
		{
		}
	}
}
