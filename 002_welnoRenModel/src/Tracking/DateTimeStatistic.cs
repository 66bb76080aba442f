/*
 * Ties a statistic to one day and shows it as that day's short date in the current culture.
 */
using System;

namespace welnoRen.Model.Tracking {

	public class DateTimeStatistic : Statistic {
		private DateTime _day;

		internal DateTimeStatistic(DateTime day) {
			_day = day;
		}

		internal DateTimeStatistic(int value, int total, DateTime day) : base(value, total){
			_day = day;
		}

		public override string ToString() {
			return _day.ToShortDateString();
		}

	}

}
