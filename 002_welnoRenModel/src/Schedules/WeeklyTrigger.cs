/*
 * A weekly trigger: Save adds the week interval and the chosen days to the base attributes, and
 * Load parses both back after the base ones. Describe lists the chosen days by name for the
 * schedule's text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace welnoRen.Model.Schedules
{
	/// <summary>
	/// Runs at StartTime on the chosen Days of every WeeksInterval-th week from BeginDate.
	/// </summary>
	[Serializable]
	public sealed class WeeklyTrigger : Trigger
	{
		private int _weeksInterval = 1;
		/// <summary>
		/// Monday until the caller or a loaded element picks other days.
		/// </summary>
		private DaysOfTheWeek _days = DaysOfTheWeek.Monday;

		public int WeeksInterval
		{
			get { return _weeksInterval; }
			set { _weeksInterval = value; }
		}

		public DaysOfTheWeek Days
		{
			get { return _days; }
			set { _days = value; }
		}

		internal override TriggerType Type
		{
			get { return TriggerType.Weekly; }
		}

		internal override void Save(XmlElement element)
		{
			base.Save(element);
			element.SetAttribute("interval", WeeksInterval.ToString(CultureInfo.InvariantCulture));
			element.SetAttribute("days", Days.ToString());
		}

		internal override void Load(XmlElement element)
		{
			base.Load(element);
			WeeksInterval = int.Parse(element.GetAttribute("interval"), CultureInfo.InvariantCulture);
			// Enum.Parse accepts the comma-separated names that Save writes, such as "Monday,
			// Friday".
			Days = (DaysOfTheWeek)Enum.Parse(typeof(DaysOfTheWeek), element.GetAttribute("days"));
		}

		protected override string Describe()
		{
			List<string> names = new List<string>();
			// The days are tested from Sunday to Saturday against their bits. For example, Days of
			// Monday and Friday is 2 | 32 = 34, so the list holds Monday and then Friday, named in
			// the current culture.
			foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
			{
				if ((Days & Schedule.GetInnerDayOfWeek(day)) != 0)
					names.Add(CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day));
			}
			return welnoRen.Resources.Resource.Format("ScheduleTriggerWeeklyFmt", StartTime.ToShortTimeString(), WeeksInterval, string.Join(", ", names.ToArray()), BeginDate.ToShortDateString());
		}
	}
}
