/*
 * Ties a statistic to one hour of the day and shows it as that hour's short time.
 */
using System;

namespace welnoRen.Model.Tracking {

	public class HourStatistic : Statistic {
		private readonly int _hour;

		internal HourStatistic(int hour) {
			_hour = hour;
		}

		internal HourStatistic(int value, int total, int hour):base(value, total) {
			_hour = hour;
		}

		public override string ToString() {
			DateTime d = new DateTime();
			// Adding the hour to the minimum DateTime gives a time of day, so hour 14 shows as
			// 14:00 in the current culture's short format.
			d=d.Add(new TimeSpan(_hour, 0, 0));
			return d.ToShortTimeString();
		}

	}

}
