using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace welnoRen.Model.Tracking
{
	using Filtering;

	/// <summary>
	/// What became of the messages: sent (StatisticsSentCount), failed (StatisticsAbortedCount)
	/// and bounced, by the DSN status code found in the diagnostic of each bounced message, all
	/// over the receivers; and the same per receiver domain.
	/// </summary>
	public sealed class DeliveriesReport : DeliveriesReportBase
	{
		private const string MessagesType = "StatisticsMessages";
		private const string RowFields = "MessageID,To,X-Receiver,Diagnostic";
		private static readonly Regex DsnCode = new Regex(@"\b[245]\.\d{1,3}\.\d{1,3}\b");

		private Statistic _sent;
		private Statistic _failed;
		private Bounce _bounced;
		private DomainDeliveriesReportDictionary _perDomain;

		public DeliveriesReport(Reports owner, DeliveriesReportFilter filter) : base(owner, filter)
		{
		}

		public override Statistic Sent
		{
			get { return _sent ?? (_sent = new Statistic(Owner.GetCachedValues(Filter).DeliveredCount, TotalMessages, "TrackingStatisticSent")); }
			set { _sent = value; }
		}

		public override Statistic Failed
		{
			get { return _failed ?? (_failed = new Statistic(Owner.GetCachedValues(Filter).AbortedCount, TotalMessages, "TrackingStatisticFailed")); }
			set { _failed = value; }
		}

		public override Bounce Bounced
		{
			get
			{
				if (_bounced == null)
					_bounced = GetBounce(GetRows("bounced"), TotalMessages);
				return _bounced;
			}
			set { _bounced = value; }
		}

		/// <summary>
		/// Domains with the most messages first; each domain's figures are over its own sent and
		/// failed messages.
		/// </summary>
		public DomainDeliveriesReportDictionary PerDomain
		{
			get
			{
				if (_perDomain == null)
				{
					List<Dictionary<string, string>> failed = GetRows("aborted");
					List<Dictionary<string, string>> all = GetRows(null);
					all.AddRange(failed);
					Dictionary<string, List<Dictionary<string, string>>> failedPerDomain = ToDictionary(QueryStoreHelper.GroupPerDomain(failed));
					Dictionary<string, List<Dictionary<string, string>>> bouncedPerDomain = ToDictionary(QueryStoreHelper.GroupPerDomain(GetRows("bounced")));

					_perDomain = new DomainDeliveriesReportDictionary();
					foreach (KeyValuePair<string, List<Dictionary<string, string>>> pair in QueryStoreHelper.GroupPerDomain(all))
					{
						int total = pair.Value.Count;
						int failures = failedPerDomain.ContainsKey(pair.Key) ? failedPerDomain[pair.Key].Count : 0;
						DomainDeliveriesReport report = new DomainDeliveriesReport(Owner, Filter);
						report.Sent = new Statistic(total - failures, total, "TrackingStatisticSent");
						report.Failed = new Statistic(failures, total, "TrackingStatisticFailed");
						report.Bounced = GetBounce(bouncedPerDomain.ContainsKey(pair.Key) ? bouncedPerDomain[pair.Key] : new List<Dictionary<string, string>>(), total);
						_perDomain.Add(pair.Key, report);
					}
				}
				return _perDomain;
			}
		}

		/// <summary>
		/// Sent messages without state, or those in the given state (bounced, aborted).
		/// </summary>
		private List<Dictionary<string, string>> GetRows(string state)
		{
			return Qsh.GetRows(MessagesType, Filter, RowFields, null, state == null ? null : "<state>" + state + "</state>");
		}

		private static Dictionary<string, List<Dictionary<string, string>>> ToDictionary(List<KeyValuePair<string, List<Dictionary<string, string>>>> groups)
		{
			Dictionary<string, List<Dictionary<string, string>>> dictionary = new Dictionary<string, List<Dictionary<string, string>>>();
			foreach (KeyValuePair<string, List<Dictionary<string, string>>> pair in groups)
				dictionary.Add(pair.Key, pair.Value);
			return dictionary;
		}

		/// <summary>
		/// Bounced messages counted per DSN status code; a diagnostic without a code counts as
		/// unspecified.
		/// </summary>
		private static Bounce GetBounce(List<Dictionary<string, string>> rows, int total)
		{
			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach (Dictionary<string, string> row in rows)
			{
				Match code = DsnCode.Match(QueryStoreHelper.GetValue(row, "Diagnostic"));
				string key = code.Success ? code.Value : string.Empty;
				counts[key] = (counts.ContainsKey(key) ? counts[key] : 0) + 1;
			}
			Bounce bounce = new Bounce();
			foreach (KeyValuePair<string, int> pair in counts)
				bounce.Add(pair.Key, new BounceStatistic(pair.Value, total, pair.Key));
			return bounce;
		}
	}
}
