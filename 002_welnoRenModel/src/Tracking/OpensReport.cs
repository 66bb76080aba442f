using System;
using System.Collections.Generic;

namespace welnoRen.Model.Tracking
{
	using Filtering;

	/// <summary>
	/// Opened messages over the receivers: unique (messages opened) and global (times opened),
	/// the ones opened without a click, by hour and day of first opening, and per receiver domain.
	/// Read from the opened messages of the store (StatisticsMessages, state opened) with their
	/// OpenDate, OpenCount and ClickCount.
	/// </summary>
	public sealed class OpensReport : OpensReportBase
	{
		private RecurrenceStatistic _recurrence;
		private Statistic _opensOnly;
		private StatisticPerHourDictionary _perHour;
		private StatisticTimelineDictionary _timeline;
		private DomainOpensReportDictionary _perDomain;
		private List<Dictionary<string, string>> _rows;

		public OpensReport(Reports owner, OpensReportFilter filter) : base(owner, filter)
		{
		}

		public override RecurrenceStatistic Recurrence
		{
			get
			{
				if (_recurrence == null)
					_recurrence = GetRecurrence(Rows, TotalMessages);
				return _recurrence;
			}
			internal set { _recurrence = value; }
		}

		public override Statistic OpensOnly
		{
			get { return _opensOnly ?? (_opensOnly = GetOpensOnly(Rows)); }
			set { _opensOnly = value; }
		}

		public StatisticPerHourDictionary PerHour
		{
			get { return _perHour ?? (_perHour = QueryStoreHelper.GetPerHour(Rows, "OpenDate")); }
		}

		public StatisticTimelineDictionary Timeline
		{
			get { return _timeline ?? (_timeline = QueryStoreHelper.GetTimeline(Rows, "OpenDate")); }
		}

		/// <summary>
		/// Domains with the most opened messages first; each domain's unique opens are over the
		/// messages sent to it.
		/// </summary>
		public DomainOpensReportDictionary PerDomain
		{
			get
			{
				if (_perDomain == null)
				{
					Dictionary<string, int> sent = new Dictionary<string, int>();
					foreach (Dictionary<string, string> row in Qsh.GetRows("StatisticsMessages", Filter, "MessageID,To,X-Receiver", null, null))
					{
						string domain = QueryStoreHelper.GetDomain(row);
						sent[domain] = (sent.ContainsKey(domain) ? sent[domain] : 0) + 1;
					}
					_perDomain = new DomainOpensReportDictionary();
					foreach (KeyValuePair<string, List<Dictionary<string, string>>> pair in QueryStoreHelper.GroupPerDomain(Rows))
					{
						DomainOpensReport report = new DomainOpensReport(Owner, Filter);
						report.Recurrence = GetRecurrence(pair.Value, sent.ContainsKey(pair.Key) ? sent[pair.Key] : pair.Value.Count);
						report.OpensOnly = GetOpensOnly(pair.Value);
						_perDomain.Add(pair.Key, report);
					}
				}
				return _perDomain;
			}
		}

		private List<Dictionary<string, string>> Rows
		{
			get { return _rows ?? (_rows = Qsh.GetRows("StatisticsMessages", Filter, "MessageID,To,X-Receiver,OpenDate,OpenCount,ClickCount", null, "<state>opened</state>")); }
		}

		private static RecurrenceStatistic GetRecurrence(List<Dictionary<string, string>> rows, int total)
		{
			int global = 0;
			foreach (Dictionary<string, string> row in rows)
				global += Math.Max(1, QueryStoreHelper.GetInt(row, "OpenCount"));
			return new RecurrenceStatistic(global, rows.Count, total, "TrackingGlobalOpens", "TrackingUniqueOpens");
		}

		private static Statistic GetOpensOnly(List<Dictionary<string, string>> rows)
		{
			int opensOnly = 0;
			foreach (Dictionary<string, string> row in rows)
			{
				if (QueryStoreHelper.GetInt(row, "ClickCount") == 0)
					opensOnly++;
			}
			return new Statistic(opensOnly, rows.Count, "TrackingOpensOnly");
		}
	}
}
