using System;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when a schedule that runs is saved without the password of its login.
	/// </summary>
	[Serializable]
	public class SchedulePasswordEmptyException : WelnorenException
	{
		public SchedulePasswordEmptyException()
			: base("ErrSchedulePasswordEmpty")
		{
		}
	}
}
