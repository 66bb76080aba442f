/*
 * A trigger that fires once. It adds no attributes, so the base Trigger alone saves and loads it.
 * Schedule.CreateTrigger also returns one for any type other than Daily and Weekly.
 */
using System;

namespace welnoRen.Model.Schedules
{
	/// <summary>
	/// Runs once, on BeginDate at StartTime.
	/// </summary>
	[Serializable]
	public sealed class RunOnceTrigger : Trigger
	{
		internal override TriggerType Type
		{
			get { return TriggerType.Once; }
		}

		protected override string Describe()
		{
			return welnoRen.Resources.Resource.Format("ScheduleTriggerOnceFmt", StartTime.ToShortTimeString(), BeginDate.ToShortDateString());
		}
	}
}
