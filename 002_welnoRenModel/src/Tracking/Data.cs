using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using welnoRen.Model.Tracking.Filtering;

namespace welnoRen.Model.Tracking
{
	using Filtering;
	/// <summary>
	/// Access to the raw data in welnoRen tracking.
	/// </summary>
	public sealed class Data
	{
		/// <summary>
		/// The same type names the query and the type attribute of the returned result element, so
		/// responses are matched on it.
		/// </summary>
		private const string MessageType = "StatisticsMessages";
		private const string ClicksType = "StatisticsClicks";
		private const string OpenedState = "opened";
		private const string ClickedState = "clicked";
		/// <summary>
		/// Fallback separator when the culture's list separator is not exactly one character.
		/// </summary>
		private const char CsvSeparator = ',';

		private readonly QueryStoreHelper _qsh;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="mailing">Mailing the data refer to.</param>
		public Data(Mailing mailing)
		{
			_qsh = new QueryStoreHelper(mailing);
		}

		/// <summary>
		/// Gets the opens data for a specific range of messages from a filter.
		/// </summary>
		/// <param name="filter">The filter to use in getting the data.</param>
		/// <param name="firstMessage">First message to consider, 0-based.</param>
		/// <param name="lastMessage">Last message to consider, 0-based.</param>
		/// <returns>Open actions from the first to last message.</returns>
		public IList<OpenAction> GetOpensData(OpensDataFilter filter, int firstMessage, int lastMessage)
		{
			// With both bounds at -1 the interval is null; appending the state tag still yields
			// only the state, so no limit element is sent.
			string xmlInterval = GetXmlInterval(ref firstMessage, ref lastMessage);
			xmlInterval += GetXmlTrackingState(OpenedState);

			// Capacity hint only. It is 0 for -1/-1 and never negative after the bounds are
			// swapped.
			List<OpenAction> opens = new List<OpenAction>(lastMessage - firstMessage);
			XmlDocument doc = _qsh.GetXmlDocument(MessageType, filter, null, null, xmlInterval);
			// The path is relative to the document node, so the result element must be the
			// document root.
			XmlElement res = (XmlElement)doc.SelectSingleNode(String.Format("result[@type=\"{0}\"]", MessageType));
			if (res != null)
			{
				// Column positions are read once from the result header and reused for every row.
				int toIndex = XmlHelper.GetFieldIndex(res, "To");
				int receiverIndex = XmlHelper.GetFieldIndex(res, "X-Receiver");
				int sentIndex = XmlHelper.GetFieldIndex(res, "MessageDate");
				int openIndex = XmlHelper.GetFieldIndex(res, "OpenDate");

				// Absolute path: rows are taken from the document root, not from res.
				XmlNodeList values = res.SelectNodes(String.Format("/result[@type=\"{0}\"]/rows/row", MessageType));
				if (values != null)
				{
					foreach (XmlElement row in values)
					{
						XmlNodeList cols = row.SelectNodes("value");
						if (cols != null)
						{
							// To is preferred; X-Receiver is used only when To is empty.
							string email = GetTo(cols, toIndex, receiverIndex);

							DateTime sent;
							// Parsed with the current culture. An unparsable date becomes
							// DateTime.MinValue instead of failing the row.
							if (!DateTime.TryParse(cols[sentIndex].InnerText, out sent))
								sent = DateTime.MinValue;

							DateTime opened;
							if (!DateTime.TryParse(cols[openIndex].InnerText, out opened))
								opened = DateTime.MinValue;

							// This query returns no mailing values, so none are attached.
							opens.Add(new OpenAction(email, sent, opened, null));
						}
					}
				}
			}
			// Read-only wrapper, so callers cannot add or remove actions.
			return opens.AsReadOnly();
		}

		/// <summary>
		/// Gets the clicks data for a specific range of messages from a filter.
		/// </summary>
		/// <param name="filter">The filter to use in getting the data.</param>
		/// <param name="firstMessage">First message to consider, 0-based.</param>
		/// <param name="lastMessage">Last message to consider, 0-based.</param>
		/// <returns>Clicks actions from the first to last message.</returns>
		public IList<ClickAction> GetClicksData(ClicksDataFilter filter, int firstMessage, int lastMessage)
		{
			string xmlInterval = GetXmlInterval(ref firstMessage, ref lastMessage);
			xmlInterval += GetXmlTrackingState(ClickedState);

			List<ClickAction> clicks = new List<ClickAction>(lastMessage - firstMessage);
			XmlDocument doc = _qsh.GetXmlDocument(MessageType, filter, null, null, xmlInterval);
			XmlElement res = (XmlElement)doc.SelectSingleNode(String.Format("result[@type=\"{0}\"]", MessageType));
			if (res != null)
			{
				int idIndex = XmlHelper.GetFieldIndex(res, "MessageID");
				int toIndex = XmlHelper.GetFieldIndex(res, "To");
				int receiverIndex = XmlHelper.GetFieldIndex(res, "X-Receiver");
				int sentIndex = XmlHelper.GetFieldIndex(res, "MessageDate");
				int openIndex = XmlHelper.GetFieldIndex(res, "OpenDate");

				XmlNodeList values = res.SelectNodes(String.Format("/result[@type=\"{0}\"]/rows/row", MessageType));
				if (values != null)
				{
					foreach (XmlElement row in values)
					{
						XmlNodeList cols = row.SelectNodes("value");
						if (cols != null)
						{
							string email = GetTo(cols, toIndex, receiverIndex);

							DateTime sent;
							if (!DateTime.TryParse(cols[sentIndex].InnerText, out sent))
								sent = DateTime.MinValue;

							DateTime opened;
							if (!DateTime.TryParse(cols[openIndex].InnerText, out opened))
								opened = DateTime.MinValue;

							// Each message row triggers its own clicks query keyed by that row's
							// MessageID. A page of 50 messages makes 51 queries.
							string xmlCond = String.Format("<messageIds>{0}</messageIds>", cols[idIndex].InnerText);
							XmlDocument clickDoc = _qsh.GetXmlDocument(ClicksType, filter, null, null, xmlCond);
							XmlElement clickRes = (XmlElement)clickDoc.SelectSingleNode(String.Format("result[@type=\"{0}\"]", ClicksType));
							List<Click> resClicks = null;
							if (clickRes != null)
							{
								resClicks = new List<Click>();
								int clickDateIndex = XmlHelper.GetFieldIndex(clickRes, "Date");
								int clickNameIndex = XmlHelper.GetFieldIndex(clickRes, "UrlName");
								int clickUrlIndex = XmlHelper.GetFieldIndex(clickRes, "URL");

								XmlNodeList clickValues = clickRes.SelectNodes(String.Format("/result[@type=\"{0}\"]/rows/row", ClicksType));
								if (clickValues != null)
								{
									foreach (XmlElement clickRow in clickValues)
									{
										XmlNodeList clickCols = clickRow.SelectNodes("value");
										if (clickCols != null)
										{
											string url = clickCols[clickUrlIndex].InnerText;

											DateTime clicked;
											if (!DateTime.TryParse(clickCols[clickDateIndex].InnerText, out clicked))
												clicked = DateTime.MinValue;

											string name = clickCols[clickNameIndex].InnerText;

											resClicks.Add(new Click(url, clicked, name));
										}
									}
								}
							}
							// When the clicks result is absent the action still gets an empty
							// list, so Clicks is never null here.
							if (resClicks == null)
								resClicks = new List<Click>(0);

							clicks.Add(new ClickAction(email, sent, opened, null, resClicks.AsReadOnly()));
						}
					}
				}
			}
			return clicks.AsReadOnly();
		}

		/// <summary>
		/// Gets the deliveries data for a specific range of messages from a filter.
		/// </summary>
		/// <param name="filter">The filter to use in getting the data.</param>
		/// <param name="firstMessage">First message to consider, 0-based.</param>
		/// <param name="lastMessage">Last message to consider, 0-based.</param>
		/// <returns>Delivery actions from the first to last message.</returns>
		public IList<DeliveryAction> GetDeliveriesData(DeliveriesDataFilter filter, int firstMessage, int lastMessage)
		{
			string xmlInterval = GetXmlInterval(ref firstMessage, ref lastMessage);

			List<DeliveryAction> deliveries = new List<DeliveryAction>(lastMessage - firstMessage);
			XmlDocument doc = _qsh.GetXmlDocument(MessageType, filter, null, null, xmlInterval);
			XmlElement res = (XmlElement)doc.SelectSingleNode(String.Format("result[@type=\"{0}\"]", MessageType));
			if (res != null)
			{
				int toIndex = XmlHelper.GetFieldIndex(res, "To");
				int receiverIndex = XmlHelper.GetFieldIndex(res, "X-Receiver");
				int sentIndex = XmlHelper.GetFieldIndex(res, "MessageDate");

				XmlNodeList values = res.SelectNodes(String.Format("/result[@type=\"{0}\"]/rows/row", MessageType));
				if (values != null)
				{
					foreach (XmlElement row in values)
					{
						XmlNodeList cols = row.SelectNodes("value");
						if (cols != null)
						{
							string email = GetTo(cols, toIndex, receiverIndex);
							// Unlike opens and clicks, an unparsable send date throws
							// FormatException here and aborts the whole call.
							DateTime sent = DateTime.Parse(cols[sentIndex].InnerText);

							deliveries.Add(new DeliveryAction(email, sent, null));
						}
					}
				}
			}
			return deliveries.AsReadOnly();
		}

		/// <summary>
		/// Gets the deliveries data as CSV for the messages matching a filter.
		/// </summary>
		/// <param name="filter">The filter to use in getting the data.</param>
		/// <returns>CSV stream with delivery actions for the matching messages.</returns>
		/// <remarks>The CSV uses the separator and the encoding for the current culture.</remarks>
		public Stream GetDeliveriesCsv(DeliveriesDataFilter filter)
		{
			// Encoding.Default is the system ANSI code page; its number is what the service
			// receives as codePage.
			return GetCsv(MessageType, filter, null, "MessageID,X-Receiver,To,SendDate", Encoding.Default, ListSeparator);
		}

		/// <summary>
		/// Gets the opens data as CSV for the messages matching a filter.
		/// </summary>
		/// <param name="filter">The filter to use in getting the data.</param>
		/// <returns>CSV stream with open actions for the matching messages.</returns>
		/// <remarks>The CSV uses the separator and the encoding for the current culture.</remarks>
		public Stream GetOpensCsv(OpensDataFilter filter)
		{
			return GetCsv(MessageType, filter, GetXmlTrackingState(OpenedState), "MessageID,X-Receiver,To,SendDate,OpenDate", Encoding.Default, ListSeparator);
		}

		/// <summary>
		/// Gets the clicks data as CSV for the messages matching a filter.
		/// </summary>
		/// <param name="filter">The filter to use in getting the data.</param>
		/// <returns>CSV stream with clicks actions for the matching messages.</returns>
		/// <remarks>The CSV uses the separator and the encoding for the current culture.</remarks>
		public Stream GetClicksCsv(ClicksDataFilter filter)
		{
			// One CSV row per click; the message columns are joined in through messageFields.
			return GetCsv(ClicksType, filter, "<messageFields>X-Receiver,To,SendDate,OpenDate</messageFields>", "MessageID,IP,User-Agent,Date,URL,UrlName,Format", Encoding.Default, ListSeparator);
		}

		/// <summary>
		/// Gets number of clicks stats covered by a filter.
		/// </summary>
		/// <param name="filter">The filter to use in getting the data.</param>
		/// <returns>Number of clicks stats covered by the filter.</returns>
		public int GetClicksCount(ClicksDataFilter filter)
		{
			return _qsh.GetCount("StatisticsClickCount", filter, "ClickCount");
		}

		/// <summary>
		/// Gets number of open stats covered by a filter.
		/// </summary>
		/// <param name="filter">The filter to use in getting the data.</param>
		/// <returns>Number of open stats covered by the filter.</returns>
		public int GetOpensCount(OpensDataFilter filter)
		{
			return _qsh.GetCount("StatisticsOpenCount", filter, "MessageCount");
		}

		/// <summary>
		/// Gets number of sent emails covered by a filter.
		/// </summary>
		/// <param name="filter">The filter to use in getting the data.</param>
		/// <returns>Number of sent messages covered by the filter.</returns>
		public int GetDeliveriesCount(DeliveriesDataFilter filter)
		{
			return _qsh.GetCount("StatisticsSentCount", filter, "MessageCount");
		}

		/// <summary>
		/// Gets the list separator from the current culture.
		/// </summary>
		private static char ListSeparator
		{
			get
			{
				string tmp = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator;
				// Empty or multi-character separators fall back to ',' because the CSV takes a
				// single char.
				if (string.IsNullOrEmpty(tmp) || tmp.Length > 1)
					return CsvSeparator;

				return tmp[0];
			}
		}

		/// <summary>
		/// Gets a CSV stream from welnoRen according to the passed parameters.
		/// </summary>
		/// <param name="type">Type of stream.</param>
		/// <param name="filter">The filter to use.</param>
		/// <param name="xmlFragment">Optional XML fragment.</param>
		/// <param name="columns">Columns in the output.</param>
		/// <param name="encoding">Encoding of the csv.</param>
		/// <param name="separator">Separator in the CSV.</param>
		/// <returns>A stream with the CSV.</returns>
		private Stream GetCsv(string type, Filter filter, string xmlFragment,
			string columns, Encoding encoding, char separator)
		{
			string xmlParams = GetXmlCsvParams(columns, encoding);
			if (!string.IsNullOrEmpty(xmlFragment))
				xmlParams += xmlFragment;

			return _qsh.GetMilStream(type, filter, null, null, xmlParams);
		}

		/// <summary>
		/// Normalize the messages and get the corresponding XML tags.
		/// </summary>
		/// <param name="firstMessage">First message to consider, 0-based.</param>
		/// <param name="lastMessage">Last message to consider, 0-based.</param>
		/// <returns>The interval along the XML tags.</returns>
		private static string GetXmlInterval(ref int firstMessage, ref int lastMessage)
		{
			// Only -1 for both bounds means no limit. A single -1 is treated as an ordinary bound.
			if (firstMessage == -1 && lastMessage == -1)
				return null;

			EnsureFirstAndLast(ref firstMessage, ref lastMessage);

			// Example: first 10 and last 30 give offset 10 and count 20. Passing 30 and 10 gives
			// the same after the swap.
			return String.Format("<limit><offset>{0}</offset><count>{1}</count></limit>", firstMessage, lastMessage - firstMessage);
		}

		/// <summary>
		/// Gets the xml filter for the tracking state.
		/// </summary>
		/// <param name="state">State of the tracking.</param>
		/// <returns>State cast to Xml.</returns>
		private static string GetXmlTrackingState(string state)
		{
			return String.Format("<state>{0}</state>", state);
		}

		/// <summary>
		/// Gets the XML parameters for the CSV extraction.
		/// </summary>
		/// <param name="columns">Columns to extract.</param>
		/// <param name="encoding">Encoding for the output.</param>
		/// <returns>Xml tags set for CSV extraction.</returns>
		private static string GetXmlCsvParams(string columns, Encoding encoding)
		{
			string parms = String.Format("<format><separator>{0}</separator><codePage>{1}</codePage></format>", ListSeparator, encoding.CodePage);
			// Without columns no fields element is sent.
			if (!string.IsNullOrEmpty(columns))
			{
				parms += String.Format("<fields>{0}</fields>", columns);
			}
			return parms;
		}

		/// <summary>
		/// Ensures that the first message is smaller than the last.
		/// </summary>
		/// <param name="first">First message.</param>
		/// <param name="last">Last message.</param>
		private static void EnsureFirstAndLast(ref int first, ref int last)
		{
			// The swap lets callers pass the bounds in either order.
			if (last < first)
			{
				int tmp = last;
				last = first;
				first = tmp;
			}
		}

		/// <summary>
		/// Gets the correct <i>To</i> from the list of values, using the X-Receiver if it is set.
		/// </summary>
		/// <param name="nodes">Values node list.</param>
		/// <param name="toIndex">Index of the To in the list.</param>
		/// <param name="receiverIndex">Index of the X-Receiver in the list.</param>
		/// <returns>To if it's set or X-Receiver otherwise.</returns>
		private static string GetTo(XmlNodeList nodes, int toIndex, int receiverIndex)
		{
			string to = nodes[toIndex].InnerText;
			if (string.IsNullOrEmpty(to))
				to = nodes[receiverIndex].InnerText;
			return to;
		}
	}
}
