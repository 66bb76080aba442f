using System;
using System.Collections.Generic;
using System.Xml;

namespace welnoRen.Model.Tracking
{
	/// <summary>
	/// Tracking settings of a mailing, kept in its Statistics element as
	/// &lt;TrackingMode&gt;n&lt;/TrackingMode&gt; (the TrackingMode flags; anonymous tracking is the Anonymous
	/// bit), and the way to its reports and data in the message store.
	/// </summary>
	public sealed class Tracking
	{
		private const string ModeElement = "TrackingMode";

		private readonly MessagesStatistics _statistics;
		private TrackingMode _mode = TrackingMode.Opens | TrackingMode.Clicks;

		internal Tracking(MessagesStatistics statistics)
		{
			_statistics = statistics;
		}

		public TrackingMode Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		/// <summary>
		/// Whether hits are recorded without telling who made them.
		/// </summary>
		public bool Anonymous
		{
			get { return (_mode & TrackingMode.Anonymous) != 0; }
			set { _mode = value ? _mode | TrackingMode.Anonymous : _mode & ~TrackingMode.Anonymous; }
		}

		/// <summary>
		/// When the first message was sent; today when none was sent yet.
		/// </summary>
		public DateTime FirstMessageSentDate
		{
			get
			{
				XmlDocument doc = new QueryStoreHelper(_statistics.Mailing).GetXmlDocument("StatisticsMessages", null, "SendDate", null,
					"<limit><offset>0</offset><count>1</count></limit><order>+SendDate</order>");
				XmlNode value = doc.SelectSingleNode("/result/rows/row/value");
				DateTime date;
				if (value == null || !DateTime.TryParse(value.InnerText, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
					return DateTime.Today;
				return date;
			}
		}

		public Reports GetReports()
		{
			return new Reports(_statistics.Mailing);
		}

		public Data GetData()
		{
			return new Data(_statistics.Mailing);
		}

		/// <summary>
		/// The columns a filter of this kind can test: the message's, the click's (clicks filters
		/// only), the receivers list columns recorded with the messages, and a custom one.
		/// </summary>
		public TrackingColumnDictionary GetTrackingColumns(TrackingFilterType type)
		{
			bool clicks = type == TrackingFilterType.ClicksReport || type == TrackingFilterType.ClicksData;
			TrackingColumnDictionary columns = new TrackingColumnDictionary();

			List<TrackingColumn> message = new List<TrackingColumn>();
			message.Add(new TrackingColumn("To", "TrackingColumnTo", TrackingColumnType.String));
			message.Add(new TrackingColumn("SendDate", "TrackingColumnSendDate", TrackingColumnType.Other));
			if (type != TrackingFilterType.DeliveriesReport && type != TrackingFilterType.DeliveriesData)
				message.Add(new TrackingColumn("OpenDate", "TrackingColumnOpenDate", TrackingColumnType.Other));
			columns.Add(TrackingColumnKind.Message, message);

			if (clicks)
			{
				List<TrackingColumn> hit = new List<TrackingColumn>();
				hit.Add(new TrackingColumn("Date", "TrackingColumnClickDate", TrackingColumnType.Other));
				hit.Add(new TrackingColumn("URL", "TrackingColumnUrl", TrackingColumnType.String));
				hit.Add(new TrackingColumn("UrlName", "TrackingColumnUrlName", TrackingColumnType.String));
				columns.Add(TrackingColumnKind.Hit, hit);
			}

			List<TrackingColumn> shared = new List<TrackingColumn>();
			foreach (string name in _statistics.ListsColumns.GetUniqueList(true))
				shared.Add(new TrackingColumn(name, name));
			if (shared.Count > 0)
				columns.Add(TrackingColumnKind.Shared, shared);

			List<TrackingColumn> custom = new List<TrackingColumn>();
			custom.Add(new TrackingColumn("Custom", "TrackingColumnCustom", TrackingColumnType.String));
			columns.Add(TrackingColumnKind.Custom, custom);
			return columns;
		}

		/// <summary>
		/// Clears the opens and clicks recorded for the mailing.
		/// </summary>
		public void Reset()
		{
			_statistics.Mailing.QueryStore("<query type=\"StatisticsReset\" />");
		}

		internal void Load(XmlNode node)
		{
			XmlElement element = node as XmlElement;
			if (element != null)
				_mode = (TrackingMode)new XmlHelper(element).GetValue(ModeElement, (int)_mode);
		}

		internal void Save(XmlElement parent)
		{
			new XmlHelper(parent).SetValue(ModeElement, (int)_mode, true);
		}
	}
}
