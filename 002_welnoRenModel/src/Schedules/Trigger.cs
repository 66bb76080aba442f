using System;
using System.Globalization;
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model.Schedules
{
	/// <summary>
	/// When a schedule runs: the first day, the time of day and an optional repetition window
	/// (every RepeatInterval for RepeatDuration from the start time).
	/// </summary>
	[Serializable]
	public abstract class Trigger
	{
		private DateTime _startTime;
		private DateTime _beginDate;
		private bool _repeat;
		private TimeSpan _repeatInterval;
		private TimeSpan _repeatDuration;

		/// <summary>
		/// Only the time of day counts.
		/// </summary>
		public DateTime StartTime
		{
			get { return _startTime; }
			set { _startTime = value; }
		}

		/// <summary>
		/// Only the date counts.
		/// </summary>
		public DateTime BeginDate
		{
			get { return _beginDate; }
			set { _beginDate = value; }
		}

		public bool Repeat
		{
			get { return _repeat; }
			set { _repeat = value; }
		}

		public TimeSpan RepeatInterval
		{
			get { return _repeatInterval; }
			set { _repeatInterval = value; }
		}

		public TimeSpan RepeatDuration
		{
			get { return _repeatDuration; }
			set { _repeatDuration = value; }
		}

		internal abstract TriggerType Type { get; }

		/// <summary>
		/// A repetition must fit at least twice in its window, so the interval has to be shorter
		/// than the duration.
		/// </summary>
		internal void Validate()
		{
			if (Repeat && RepeatInterval >= RepeatDuration)
				throw new welnoRen.Model.Exceptions.ScheduleRepeatIntervalGreaterOrEqualThanDurationException();
		}

		internal virtual void Save(XmlElement element)
		{
			element.SetAttribute("type", Type.ToString());
			element.SetAttribute("begin", BeginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
			element.SetAttribute("start", StartTime.ToString("HH:mm", CultureInfo.InvariantCulture));
			if (Repeat)
			{
				element.SetAttribute("repeatInterval", ((int)RepeatInterval.TotalMinutes).ToString(CultureInfo.InvariantCulture));
				element.SetAttribute("repeatDuration", ((int)RepeatDuration.TotalMinutes).ToString(CultureInfo.InvariantCulture));
			}
		}

		internal virtual void Load(XmlElement element)
		{
			BeginDate = DateTime.ParseExact(element.GetAttribute("begin"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
			StartTime = DateTime.Today + TimeSpan.ParseExact(element.GetAttribute("start"), @"hh\:mm", CultureInfo.InvariantCulture);
			Repeat = element.HasAttribute("repeatInterval");
			if (Repeat)
			{
				RepeatInterval = TimeSpan.FromMinutes(int.Parse(element.GetAttribute("repeatInterval"), CultureInfo.InvariantCulture));
				RepeatDuration = TimeSpan.FromMinutes(int.Parse(element.GetAttribute("repeatDuration"), CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// The description without the repetition, e.g. "At 10:30 every 2 day(s), starting 5/1/2024".
		/// </summary>
		protected abstract string Describe();

		public override string ToString()
		{
			string text = Describe();
			if (Repeat)
				text += " " + Resource.Format("ScheduleTriggerRepeatFmt", RepeatInterval.TotalMinutes, RepeatDuration.TotalMinutes);
			return text;
		}
	}
}
