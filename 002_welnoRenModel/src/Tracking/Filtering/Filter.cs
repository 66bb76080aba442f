using System;
using System.Globalization;
using System.Security;
using System.Text;

namespace welnoRen.Model.Tracking.Filtering
{
	/// <summary>
	/// Which messages a tracking report or data list covers: those sent in a range of days that
	/// match some column conditions. It goes into store queries as
	/// &lt;sent&gt;&lt;begin&gt;yyyy-MM-dd&lt;/begin&gt;&lt;end&gt;yyyy-MM-dd&lt;/end&gt;&lt;/sent&gt;
	/// &lt;matches operator="and|or"&gt;&lt;match kind="Message" column="To" relation="Contains"&gt;value&lt;/match&gt;...&lt;/matches&gt;.
	/// </summary>
	[Serializable]
	public abstract class Filter
	{
		private readonly DateTime _firstSentDate;
		private DateRange _sent;
		private ColumnMatchCollection _matches;

		/// <summary>
		/// A new filter covers every day from the first message sent until today and has no
		/// condition.
		/// </summary>
		protected Filter(DateTime firstSentDate)
		{
			_firstSentDate = firstSentDate.Date;
			_sent = new DateRange(_firstSentDate, DateTime.Today);
			_matches = new ColumnMatchCollection();
		}

		public DateRange Sent
		{
			get { return _sent; }
			set { _sent = value; }
		}

		public ColumnMatchCollection Matches
		{
			get { return _matches; }
			set { _matches = value; }
		}

		/// <summary>
		/// True when the filter leaves no message out: every day is covered and no condition is
		/// filled in.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (_sent.BeginDate > _firstSentDate || _sent.EndDate < DateTime.Today)
					return false;
				foreach (ColumnMatch match in _matches)
				{
					if (!match.IsEmpty)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Equal ranges and conditions give equal hashes whatever the kind of filter, so reports
		/// share their receivers counts. Blank conditions count for nothing, as in ToXml.
		/// </summary>
		public override int GetHashCode()
		{
			return _sent.GetHashCode() ^ new ColumnMatchCollection(_matches.FindAll(match => !match.IsEmpty)) { Operator = _matches.Operator }.GetHashCode();
		}

		internal virtual string ToXml()
		{
			StringBuilder xml = new StringBuilder();
			xml.AppendFormat("<sent><begin>{0}</begin><end>{1}</end></sent>", GetDay(_sent.BeginDate), GetDay(_sent.EndDate));
			xml.AppendFormat("<matches operator=\"{0}\">", _matches.Operator == OperatorValue.And ? "and" : "or");
			foreach (ColumnMatch match in _matches)
			{
				if (match.IsEmpty)
					continue;
				xml.AppendFormat("<match kind=\"{0}\" column=\"{1}\" relation=\"{2}\">{3}</match>",
					match.ColumnKind, SecurityElement.Escape(match.Column.Name), match.Relation.Type, SecurityElement.Escape(match.TypedValue));
			}
			xml.Append("</matches>");
			return xml.ToString();
		}

		private static string GetDay(DateTime date)
		{
			return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}
	}
}
