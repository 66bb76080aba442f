using System;

namespace welnoRen.Model.Tracking
{
	/// <summary>
	/// A range of whole days, both ends included.
	/// </summary>
	[Serializable]
	public sealed class DateRange
	{
		private DateTime _beginDate;
		private DateTime _endDate;

		public DateRange(DateTime beginDate, DateTime endDate)
		{
			_beginDate = beginDate;
			_endDate = endDate;
		}

		public DateTime BeginDate
		{
			get { return _beginDate; }
			set { _beginDate = value; }
		}

		public DateTime EndDate
		{
			get { return _endDate; }
			set { _endDate = value; }
		}

		/// <summary>
		/// Drops the times of day and puts the ends in order, so a range picked backwards still
		/// covers the same days.
		/// </summary>
		public void Validate()
		{
			_beginDate = _beginDate.Date;
			_endDate = _endDate.Date;
			if (_endDate < _beginDate)
			{
				DateTime begin = _endDate;
				_endDate = _beginDate;
				_beginDate = begin;
			}
		}

		public override int GetHashCode()
		{
			return _beginDate.GetHashCode() ^ (_endDate.GetHashCode() * 31);
		}
	}
}
