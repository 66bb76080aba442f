using System;
using System.Collections.Generic;

namespace welnoRen.Model.Tracking
{
	using Filtering;

	/// <summary>
	/// Clicks over the receivers: global (clicks) and unique (messages clicked), the messages
	/// clicked per format, clicks per hour, day and link, and per receiver domain. Read from the
	/// clicks of the store (StatisticsClicks) with the To and X-Receiver of their message.
	/// </summary>
	public sealed class ClicksReport : ClicksReportBase
	{
		private RecurrenceStatistic _recurrence;
		private MessageFormat _format;
		private StatisticPerHourDictionary _perHour;
		private StatisticTimelineDictionary _timeline;
		private StatisticPerLinkDictionary _perLink;
		private DomainClicksReportDictionary _perDomain;
		private List<Dictionary<string, string>> _rows;

		public ClicksReport(Reports owner, Filter filter) : base(owner, filter)
		{
		}

		public override RecurrenceStatistic Recurrence
		{
			get { return _recurrence ?? (_recurrence = GetRecurrence(Rows, TotalMessages)); }
			internal set { _recurrence = value; }
		}

		public override MessageFormat Format
		{
			get { return _format ?? (_format = GetFormat(Rows, TotalMessages)); }
			internal set { _format = value; }
		}

		public StatisticPerHourDictionary PerHour
		{
			get { return _perHour ?? (_perHour = QueryStoreHelper.GetPerHour(Rows, "Date")); }
		}

		public StatisticTimelineDictionary Timeline
		{
			get { return _timeline ?? (_timeline = QueryStoreHelper.GetTimeline(Rows, "Date")); }
		}

		/// <summary>
		/// Clicks per link, named by UrlName or else by URL; the value is the URL.
		/// </summary>
		public StatisticPerLinkDictionary PerLink
		{
			get
			{
				if (_perLink == null)
				{
					Dictionary<string, int> counts = new Dictionary<string, int>();
					Dictionary<string, string> urls = new Dictionary<string, string>();
					foreach (Dictionary<string, string> row in Rows)
					{
						string url = QueryStoreHelper.GetValue(row, "URL");
						string name = QueryStoreHelper.GetValue(row, "UrlName");
						if (name.Length == 0)
							name = url;
						counts[name] = (counts.ContainsKey(name) ? counts[name] : 0) + 1;
						urls[name] = url;
					}
					_perLink = new StatisticPerLinkDictionary();
					foreach (KeyValuePair<string, int> pair in counts)
						_perLink.Add(new LinkStatistic(pair.Value, Rows.Count, pair.Key), urls[pair.Key]);
				}
				return _perLink;
			}
		}

		/// <summary>
		/// Domains with the most clicks first.
		/// </summary>
		public DomainClicksReportDictionary PerDomain
		{
			get
			{
				if (_perDomain == null)
				{
					_perDomain = new DomainClicksReportDictionary();
					foreach (KeyValuePair<string, List<Dictionary<string, string>>> pair in QueryStoreHelper.GroupPerDomain(Rows))
					{
						DomainClicksReport report = new DomainClicksReport(Owner, Filter);
						report.Recurrence = GetRecurrence(pair.Value, TotalMessages);
						report.Format = GetFormat(pair.Value, TotalMessages);
						_perDomain.Add(pair.Key, report);
					}
				}
				return _perDomain;
			}
		}

		private List<Dictionary<string, string>> Rows
		{
			get { return _rows ?? (_rows = Qsh.GetRows("StatisticsClicks", Filter, "MessageID,Date,URL,UrlName,Format", "To,X-Receiver", null)); }
		}

		private static RecurrenceStatistic GetRecurrence(List<Dictionary<string, string>> rows, int total)
		{
			Dictionary<string, bool> messages = new Dictionary<string, bool>();
			foreach (Dictionary<string, string> row in rows)
				messages[QueryStoreHelper.GetValue(row, "MessageID")] = true;
			return new RecurrenceStatistic(rows.Count, messages.Count, total, "TrackingGlobalClicks", "TrackingUniqueClicks");
		}

		/// <summary>
		/// Messages clicked in their HTML part, in their text part, or in an unknown part.
		/// </summary>
		private static MessageFormat GetFormat(List<Dictionary<string, string>> rows, int total)
		{
			Dictionary<string, string> formats = new Dictionary<string, string>();
			foreach (Dictionary<string, string> row in rows)
				formats[QueryStoreHelper.GetValue(row, "MessageID") + "|" + QueryStoreHelper.GetValue(row, "Format").ToLowerInvariant()] = QueryStoreHelper.GetValue(row, "Format").ToLowerInvariant();
			int html = 0, text = 0, unspecified = 0;
			foreach (string format in formats.Values)
			{
				if (format == "html")
					html++;
				else if (format == "text")
					text++;
				else
					unspecified++;
			}
			MessageFormat result = new MessageFormat();
			result.Html = new Statistic(html, total, "TrackingFormatHtml");
			result.Text = new Statistic(text, total, "TrackingFormatText");
			result.Unspecified = new Statistic(unspecified, total, "TrackingFormatUnspecified");
			return result;
		}
	}
}
