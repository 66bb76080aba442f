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
		/// Domains with the most messages first; each domain's figures are over its own messages.
		/// </summary>
		public DomainDeliveriesReportDictionary PerDomain
		{
			get
			{
				if (_perDomain == null)
				{
					Dictionary<string, int> sent = CountPerDomain(GetRows(null));
					Dictionary<string, int> failed = CountPerDomain(GetRows("aborted"));
					Dictionary<string, List<Dictionary<string, string>>> bounced = new Dictionary<string, List<Dictionary<string, string>>>();
					foreach (KeyValuePair<string, List<Dictionary<string, string>>> pair in QueryStoreHelper.GroupPerDomain(GetRows("bounced")))
						bounced.Add(pair.Key, pair.Value);

					Dictionary<string, int> totals = new Dictionary<string, int>(sent);
					foreach (KeyValuePair<string, int> pair in failed)
						totals[pair.Key] = (totals.ContainsKey(pair.Key) ? totals[pair.Key] : 0) + pair.Value;
					List<KeyValuePair<string, int>> ordered = new List<KeyValuePair<string, int>>(totals);
					ordered.Sort(delegate(KeyValuePair<string, int> a, KeyValuePair<string, int> b) { return b.Value != a.Value ? b.Value.CompareTo(a.Value) : string.CompareOrdinal(a.Key, b.Key); });

					_perDomain = new DomainDeliveriesReportDictionary();
					foreach (KeyValuePair<string, int> pair in ordered)
					{
						DomainDeliveriesReport report = new DomainDeliveriesReport(Owner, Filter);
						report.Sent = new Statistic(sent.ContainsKey(pair.Key) ? sent[pair.Key] : 0, pair.Value, "TrackingStatisticSent");
						report.Failed = new Statistic(failed.ContainsKey(pair.Key) ? failed[pair.Key] : 0, pair.Value, "TrackingStatisticFailed");
						report.Bounced = GetBounce(bounced.ContainsKey(pair.Key) ? bounced[pair.Key] : new List<Dictionary<string, string>>(), pair.Value);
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

		private static Dictionary<string, int> CountPerDomain(List<Dictionary<string, string>> rows)
		{
			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach (Dictionary<string, string> row in rows)
			{
				string domain = QueryStoreHelper.GetDomain(row);
				counts[domain] = (counts.ContainsKey(domain) ? counts[domain] : 0) + 1;
			}
			return counts;
		}

		/// <summary>
		/// Bounced messages counted per DSN status code; a diagnostic without a code counts as
		/// unspecified.
		/// </summary>
		internal static Bounce GetBounce(List<Dictionary<string, string>> rows, int total)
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
