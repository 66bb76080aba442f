using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace welnoRen.Model.Tracking
{
	using Filtering;

	/// <summary>
	/// Builds the tracking queries of the mailing's message store and reads their answers. A query
	/// is &lt;query type="..."&gt;[filter][&lt;fields&gt;a,b&lt;/fields&gt;][&lt;messageFields&gt;c,d&lt;/messageFields&gt;][fragment]&lt;/query&gt;;
	/// the answer is &lt;result type="..."&gt;&lt;fields&gt;&lt;field&gt;Name&lt;/field&gt;...&lt;/fields&gt;&lt;rows&gt;&lt;row&gt;&lt;value&gt;..&lt;/value&gt;...&lt;/row&gt;...&lt;/rows&gt;&lt;/result&gt;.
	/// </summary>
	internal sealed class QueryStoreHelper
	{
		private readonly Mailing _mailing;

		internal QueryStoreHelper(Mailing mailing)
		{
			if (mailing == null)
				throw new ArgumentNullException("mailing");
			_mailing = mailing;
		}

		/// <summary>
		/// fields names the columns wanted, in order (null for the store's usual ones);
		/// messageFields names columns of each row's message joined to click rows.
		/// </summary>
		internal XmlDocument GetXmlDocument(string type, Filter filter, string fields, string messageFields, string xmlFragment)
		{
			return _mailing.QueryStore(GetQuery(type, filter, fields, messageFields, xmlFragment));
		}

		internal Stream GetMilStream(string type, Filter filter, string fields, string messageFields, string xmlFragment)
		{
			return new MilStream(_mailing.MilMailerMailing.QueryStoreStream(GetQuery(type, filter, fields, messageFields, xmlFragment)));
		}

		/// <summary>
		/// The named field of the first row; 0 when the store returns no row.
		/// </summary>
		internal int GetCount(string type, Filter filter, string field)
		{
			XmlDocument doc = GetXmlDocument(type, filter, null, null, null);
			string value = XmlHelper.GetFirstRowValue(doc.DocumentElement, field);
			return string.IsNullOrEmpty(value) ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The rows of a query, each as its values by field name.
		/// </summary>
		internal List<Dictionary<string, string>> GetRows(string type, Filter filter, string fields, string messageFields, string xmlFragment)
		{
			XmlElement result = GetXmlDocument(type, filter, fields, messageFields, xmlFragment).DocumentElement;
			List<string> names = new List<string>();
			foreach (XmlNode field in result.SelectNodes("fields/field"))
				names.Add(field.InnerText);

			List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
			foreach (XmlNode row in result.SelectNodes("rows/row"))
			{
				XmlNodeList values = row.SelectNodes("value");
				Dictionary<string, string> item = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				for (int i = 0; i < names.Count && i < values.Count; i++)
					item[names[i]] = values[i].InnerText;
				rows.Add(item);
			}
			return rows;
		}

		/// <summary>
		/// The receiver's domain, lower case: the To address, or X-Receiver when To is empty.
		/// </summary>
		internal static string GetDomain(Dictionary<string, string> row)
		{
			string to = GetValue(row, "To");
			if (to.Length == 0)
				to = GetValue(row, "X-Receiver");
			to = to.Trim().TrimEnd('>');
			return to.Substring(to.LastIndexOf('@') + 1).ToLowerInvariant();
		}

		/// <summary>
		/// Rows grouped by receiver domain, the domain with the most rows first.
		/// </summary>
		internal static List<KeyValuePair<string, List<Dictionary<string, string>>>> GroupPerDomain(List<Dictionary<string, string>> rows)
		{
			Dictionary<string, List<Dictionary<string, string>>> groups = new Dictionary<string, List<Dictionary<string, string>>>();
			foreach (Dictionary<string, string> row in rows)
			{
				string domain = QueryStoreHelper.GetDomain(row);
				if (!groups.ContainsKey(domain))
					groups.Add(domain, new List<Dictionary<string, string>>());
				groups[domain].Add(row);
			}
			List<KeyValuePair<string, List<Dictionary<string, string>>>> ordered = new List<KeyValuePair<string, List<Dictionary<string, string>>>>(groups);
			ordered.Sort(delegate(KeyValuePair<string, List<Dictionary<string, string>>> a, KeyValuePair<string, List<Dictionary<string, string>>> b)
			{
				return a.Value.Count != b.Value.Count ? b.Value.Count.CompareTo(a.Value.Count) : string.CompareOrdinal(a.Key, b.Key);
			});
			return ordered;
		}
		/// <summary>
		/// Rows per hour of the date in field, every hour present, each over all the rows.
		/// </summary>
		internal static StatisticPerHourDictionary GetPerHour(List<Dictionary<string, string>> rows, string field)
		{
			StatisticPerHourDictionary perHour = new StatisticPerHourDictionary();
			foreach (Dictionary<string, string> row in rows)
			{
				DateTime date = GetDate(row, field);
				if (date == DateTime.MinValue)
					continue;
				if (!perHour.ContainsKey(date.Hour))
					perHour.Add(date.Hour, new HourStatistic(0, rows.Count, date.Hour));
				perHour[date.Hour].Value++;
			}
			TrackingHelper.AddMissingHours(perHour);
			return perHour;
		}

		/// <summary>
		/// Rows per day of the date in field, each over all the rows.
		/// </summary>
		internal static StatisticTimelineDictionary GetTimeline(List<Dictionary<string, string>> rows, string field)
		{
			StatisticTimelineDictionary timeline = new StatisticTimelineDictionary();
			foreach (Dictionary<string, string> row in rows)
			{
				DateTime date = GetDate(row, field);
				if (date == DateTime.MinValue)
					continue;
				if (!timeline.ContainsKey(date.Date))
					timeline.Add(date.Date, new DateTimeStatistic(0, rows.Count, date.Date));
				timeline[date.Date].Value++;
			}
			return timeline;
		}

		internal static string GetValue(Dictionary<string, string> row, string field)
		{
			string value;
			return row.TryGetValue(field, out value) && value != null ? value : string.Empty;
		}

		internal static int GetInt(Dictionary<string, string> row, string field)
		{
			int value;
			return int.TryParse(GetValue(row, field), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		/// <summary>
		/// DateTime.MinValue when the value is missing or not a date.
		/// </summary>
		internal static DateTime GetDate(Dictionary<string, string> row, string field)
		{
			DateTime value;
			return DateTime.TryParse(GetValue(row, field), CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : DateTime.MinValue;
		}

		private static string GetQuery(string type, Filter filter, string fields, string messageFields, string xmlFragment)
		{
			StringBuilder query = new StringBuilder();
			query.AppendFormat("<query type=\"{0}\">", type);
			if (filter != null)
				query.Append(filter.ToXml());
			if (!string.IsNullOrEmpty(fields))
				query.AppendFormat("<fields>{0}</fields>", fields);
			if (!string.IsNullOrEmpty(messageFields))
				query.AppendFormat("<messageFields>{0}</messageFields>", messageFields);
			query.Append(xmlFragment);
			query.Append("</query>");
			return query.ToString();
		}
	}
}
