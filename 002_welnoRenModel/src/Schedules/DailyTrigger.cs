/*
 * A daily trigger: Save adds the day interval to the base trigger's attributes, and Load reads it
 * back after the base attributes.
 */
using System;
using System.Globalization;
using System.Xml;

namespace welnoRen.Model.Schedules
{
	/// <summary>
	/// Runs at StartTime every DaysInterval days from BeginDate.
	/// </summary>
	[Serializable]
	public sealed class DailyTrigger : Trigger
	{
		/// <summary>
		/// One day unless a loaded element or the caller sets another interval.
		/// </summary>
		private int _daysInterval = 1;

		public int DaysInterval
		{
			get { return _daysInterval; }
			set { _daysInterval = value; }
		}

		internal override TriggerType Type
		{
			get { return TriggerType.Daily; }
		}

		internal override void Save(XmlElement element)
		{
			base.Save(element);
			element.SetAttribute("interval", DaysInterval.ToString(CultureInfo.InvariantCulture));
		}

		internal override void Load(XmlElement element)
		{
			base.Load(element);
			// An element without "interval" gives an empty string, which int.Parse rejects with a
			// FormatException.
			DaysInterval = int.Parse(element.GetAttribute("interval"), CultureInfo.InvariantCulture);
		}

		protected override string Describe()
		{
			return welnoRen.Resources.Resource.Format("ScheduleTriggerDailyFmt", StartTime.ToShortTimeString(), DaysInterval, BeginDate.ToShortDateString());
		}
	}
}
