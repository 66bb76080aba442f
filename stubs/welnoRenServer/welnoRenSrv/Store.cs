// Stand-in for the welnoRen mail engine: a mailing's message store, kept in store.xml (folders,
// message index, render and mailer states, counters, subscribed outgoing queues) and
// messages\<id>.eml (the MIME sources) in the mailing folder. QueryStore's XML queries are answered
// from it. Tracking hits are kept on their message, as the engine's tracking records them when a
// receiver opens a tracked message or follows one of its links: OpenDate and OpenCount, and one
// <click Date URL UrlName Format IP User-Agent /> a link followed. Nothing is sent here, so hits are
// only there when written into store.xml. A bounce is a sent message whose Diagnostic holds the
// delivery status notification that came back; list columns recorded by the render for the
// statistics are <field name="...">value</field> children of the message.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using welnoRenClient;

namespace welnoRenSrv
{
    internal sealed class Store
    {
        internal const long Inbox = 2, Outbox = 3, Sent = 4, Aborted = 5, Deleted = 6;

        private static readonly string[] WellKnown = { "WK_Root", "WK_Inbox", "WK_Outbox", "WK_Sent", "WK_Aborted", "WK_Deleted" };

        private static readonly string[] Fields =
        {
            "MessageID", "MessageDate", "SendDate", "OpenDate", "RetryDate", "RetryCount", "Size", "Status", "Diagnostic",
            "Archive", "Message-ID", "X-Receiver", "X-Sender", "From", "To", "Subject"
        };

        private readonly string _dir;
        private readonly XDocument _doc;
        private bool _changed;

        /// <summary>
        /// Mailing events to tell once the store is saved: 32 render status, 33 mailer status, 39 log.
        /// </summary>
        internal readonly List<int> Events = new List<int>();

        private Store(string dir)
        {
            _dir = dir;
            string file = Path.Combine(dir, "store.xml");
            if (File.Exists(file))
                _doc = XDocument.Load(file);
            else
                _doc = new XDocument(new XElement("store", new XAttribute("nextId", 1), new XAttribute("render", 50), new XAttribute("mailer", 1),
                    WellKnown.Select((name, i) => new XElement("folder", new XAttribute("id", i + 1), new XAttribute("parent", i == 0 ? 0 : 1), new XAttribute("name", name)))));
            _doc.Changed += (sender, e) => _changed = true;
        }

        /// <summary>
        /// Runs an action on the store of a mailing folder under the engine lock and saves what it
        /// changed; the mailing's open clients are told of a change.
        /// </summary>
        internal static T Use<T>(string dir, Func<Store, T> action, out List<int> events)
        {
            Store store;
            T result;
            lock (Engine.Lock)
            {
                store = new Store(dir);
                result = action(store);
                if (store._changed)
                    store._doc.Save(Path.Combine(dir, "store.xml"));
                events = store.Events;
            }
            if (store._changed)
                Engine.StoreChanged(dir);
            return result;
        }

        internal XElement Root => _doc.Root;

        internal string Dir => _dir;

        internal int Render
        {
            get { return (int) Root.Attribute("render"); }
            set { Root.SetAttributeValue("render", value); Events.Add(32); }
        }

        internal int Mailer
        {
            get { return (int) Root.Attribute("mailer"); }
            set { Root.SetAttributeValue("mailer", value); Events.Add(33); }
        }

        internal string[] Queues
        {
            get { return Root.Elements("queue").Select(q => q.Value).ToArray(); }
            set
            {
                Root.Elements("queue").Remove();
                Root.Add(value.Select(q => new XElement("queue", q)));
            }
        }

        internal XElement Stats
        {
            get
            {
                XElement stats = Root.Element("stats");
                if (stats == null)
                    Root.Add(stats = new XElement("stats"));
                return stats;
            }
        }

        internal void Count(string name, long value)
        {
            Stats.SetAttributeValue(name, ((long?) Stats.Attribute(name) ?? 0) + value);
        }

        internal void Log(string text)
        {
            Engine.Log(_dir, text);
            Events.Add(39);
        }

        internal IEnumerable<XElement> Messages => Root.Elements("message");

        private string MessageFile(long id)
        {
            return Path.Combine(_dir, "messages", id + ".eml");
        }

        internal byte[] Source(long id)
        {
            string file = MessageFile(id);
            return Messages.Any(m => (long) m.Attribute("MessageID") == id) && File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        internal static string Now => XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc);

        internal XElement Add(long folder, byte[] mime, string status, string receiver)
        {
            long id = (long) Root.Attribute("nextId");
            Root.SetAttributeValue("nextId", id + 1);
            Directory.CreateDirectory(Path.Combine(_dir, "messages"));
            File.WriteAllBytes(MessageFile(id), mime);
            MimeEntity headers = new MimeEntity(mime, string.Empty);
            string from = headers.GetHeader("From");
            XElement message = new XElement("message", new XAttribute("MessageID", id), new XAttribute("FolderID", folder),
                new XAttribute("MessageDate", Now), new XAttribute("Status", status), new XAttribute("Size", mime.Length), new XAttribute("RetryCount", 0));
            message.SetAttributeValue("Message-ID", headers.GetHeader("Message-ID"));
            message.SetAttributeValue("X-Receiver", receiver ?? Address(headers.GetHeader("To")));
            message.SetAttributeValue("X-Sender", Address(headers.GetHeader("Sender") ?? from));
            message.SetAttributeValue("From", from);
            message.SetAttributeValue("To", headers.GetHeader("To"));
            message.SetAttributeValue("Subject", headers.GetHeader("Subject"));
            Root.Add(message);
            return message;
        }

        private static string Address(string addresses)
        {
            try
            {
                MailAddressCollection list = new MailAddressCollection();
                list.Add(addresses);
                return list.Count > 0 ? list[0].Address : null;
            }
            catch (Exception)
            {
                return addresses;
            }
        }

        private static void Move(XElement message, long folder, string status)
        {
            message.SetAttributeValue("FolderID", folder);
            message.SetAttributeValue("Status", status);
        }

        private void Remove(XElement message)
        {
            File.Delete(MessageFile((long) message.Attribute("MessageID")));
            message.Remove();
        }

        /// <summary>
        /// The mailer: moves every message of the outbox to the sent folder as if it was sent.
        /// </summary>
        internal void Send()
        {
            List<XElement> outbox = Messages.Where(m => (long) m.Attribute("FolderID") == Outbox).ToList();
            if (outbox.Count == 0)
                return;
            Stopwatch watch = Stopwatch.StartNew();
            foreach (XElement message in outbox)
            {
                Move(message, Sent, "sent");
                message.SetAttributeValue("SendDate", Now);
                Count("totalMessagesSent", 1);
                Count("totalBytesSent", (long) message.Attribute("Size"));
            }
            Count("totalSendingTime", watch.ElapsedMilliseconds);
            Log(string.Format("Mailer: {0} message(s) moved from the outbox to the sent folder (simulated, nothing was sent)", outbox.Count));
        }

        /// <summary>
        /// The messages a query names: &lt;ids&gt; or the messages of &lt;folderId&gt;.
        /// </summary>
        private List<XElement> Select(XElement selection)
        {
            if (selection == null)
                return new List<XElement>();
            XElement ids = selection.Element("ids");
            if (ids != null)
            {
                HashSet<long> set = new HashSet<long>(Regex.Matches(ids.Value, @"\d+").Cast<Match>().Select(m => long.Parse(m.Value)));
                return Messages.Where(m => set.Contains((long) m.Attribute("MessageID"))).ToList();
            }
            long folder = (long) selection.Element("folderId");
            return Messages.Where(m => (long) m.Attribute("FolderID") == folder).ToList();
        }

        private static void Table(XElement parent, IEnumerable<string> fields, IEnumerable<IEnumerable<object>> rows)
        {
            parent.Add(new XElement("fields", fields.Select(f => new XElement("field", f))),
                new XElement("rows", rows.Select(r => new XElement("row", r.Select(v => v as XElement ?? new XElement("value", v))))));
        }

        /// <summary>
        /// A field of a row; a message's ClickCount is the number of its clicks.
        /// </summary>
        private static string Value(XElement row, string field)
        {
            if (field == "ClickCount" && row.Name == "message")
                return row.Elements("click").Count().ToString();
            return (string) row.Attribute(field) ?? string.Empty;
        }

        private static IEnumerable<object> Row(XElement message, string[] fields)
        {
            foreach (string field in fields)
            {
                string value = Value(message, field);
                XElement element = new XElement("value", value);
                if (field.EndsWith("Date") && value.Length > 0)
                    element.SetAttributeValue("type", "DateTime");
                yield return element;
            }
        }

        internal string Query(string xml)
        {
            XElement query = XElement.Parse(xml);
            string type = (string) query.Attribute("type");
            XElement selection = query.Element("messages");
            XElement result = new XElement("result", new XAttribute("type", type));
            switch (type)
            {
                case "Folders":
                    Table(result, new[] { "FolderID", "ParentID", "Name" },
                        Root.Elements("folder").Select(f => new object[] { (long) f.Attribute("id"), (long) f.Attribute("parent"), (string) f.Attribute("name") }));
                    break;
                case "CreateFolder":
                    long parent = (long) query.Element("parentId");
                    if (Root.Elements("folder").Any(f => (long) f.Attribute("id") == parent))
                    {
                        long id = Root.Elements("folder").Max(f => (long) f.Attribute("id")) + 1;
                        Root.Add(new XElement("folder", new XAttribute("id", id), new XAttribute("parent", parent), new XAttribute("name", (string) query.Element("name"))));
                        result.Add(new XElement("folderId", id));
                    }
                    break;
                case "DeleteFolder":
                    long folder = (long) query.Element("folderId");
                    if (folder > Deleted && !Root.Elements("folder").Any(f => (long) f.Attribute("parent") == folder))
                    {
                        foreach (XElement message in Messages.Where(m => (long) m.Attribute("FolderID") == folder).ToList())
                            Remove(message);
                        Root.Elements("folder").Where(f => (long) f.Attribute("id") == folder).Remove();
                    }
                    break;
                case "MessagesSizeCount":
                    List<XElement> counted = Select(selection);
                    Table(result, new[] { "TotalMessage", "TotalSize" }, new[] { new object[] { counted.Count, counted.Sum(m => (long) m.Attribute("Size")) } });
                    break;
                case "Messages":
                    XElement messages = new XElement("messages");
                    result.Add(messages);
                    Listing(query, messages);
                    break;
                case "StatisticsMessages":
                case "StatisticsClicks":
                    Listing(query, result);
                    break;
                case "StatisticsSentCount":
                case "StatisticsAbortedCount":
                    Table(result, new[] { "MessageCount" }, new[] { new object[] { Tracked(query, type == "StatisticsSentCount" ? "sent" : "aborted").Count() } });
                    break;
                case "StatisticsOpenCount":
                case "StatisticsClickCount":
                    // Messages opened, or clicked: the data lists page through those messages.
                    Table(result, new[] { type == "StatisticsOpenCount" ? "MessageCount" : "ClickCount" },
                        new[] { new object[] { Tracked(query, type == "StatisticsOpenCount" ? "opened" : "clicked").Count() } });
                    break;
                case "StatisticsReset":
                    foreach (XElement message in Messages)
                    {
                        message.SetAttributeValue("OpenDate", null);
                        message.SetAttributeValue("OpenCount", null);
                        message.Elements("click").Remove();
                    }
                    break;
                case "MoveMessages":
                    long target = (long) query.Element("folderId");
                    foreach (XElement message in Select(selection))
                        message.SetAttributeValue("FolderID", target);
                    break;
                case "DeleteMessages":
                    foreach (XElement message in Select(selection))
                        if ((long) message.Attribute("FolderID") == Deleted)
                            Remove(message);
                        else
                            message.SetAttributeValue("FolderID", Deleted);
                    break;
                case "AbortMessages":
                    foreach (XElement message in Select(selection))
                        Move(message, Aborted, "aborted");
                    break;
                case "ResendMessages":
                    foreach (XElement message in Select(selection))
                        Move(message, Outbox, "sendpending");
                    if (Mailer == 2)
                        Send();
                    break;
                case "RedirectMessages":
                    MailAddressCollection receivers = new MailAddressCollection();
                    receivers.Add((string) query.Element("receivers"));
                    foreach (XElement message in Select(selection))
                        foreach (MailAddress receiver in receivers)
                            Add(Outbox, Redirected(Source((long) message.Attribute("MessageID")), (string) message.Attribute("X-Receiver")), "sendpending", receiver.Address);
                    if (Mailer == 2)
                        Send();
                    break;
            }
            return result.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// A redirected message: its subject tells the address it was meant for.
        /// </summary>
        private static byte[] Redirected(byte[] mime, string receiver)
        {
            Encoding bytes = Encoding.GetEncoding(28591);
            string text = bytes.GetString(mime);
            int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            Match subject = Regex.Match(end < 0 ? text : text.Substring(0, end), @"^Subject:[^\r\n]*(\r\n[ \t][^\r\n]*)*", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            string added = " (" + receiver + ")";
            text = subject.Success ? text.Insert(subject.Index + subject.Length, added) : "Subject:" + added + "\r\n" + text;
            return bytes.GetBytes(text);
        }

        /// <summary>
        /// The rows of a listing query: "Messages" (a folder's messages, in the asked order and
        /// 0-based positions "a..b", or the messages of &lt;ids&gt;), or the tracking lists
        /// "StatisticsMessages" (the sent messages, or those of the &lt;state&gt; asked: aborted,
        /// bounced, opened, clicked) and "StatisticsClicks" (a row a click, of the messages of
        /// &lt;messageIds&gt; or all, its own fields followed by the &lt;messageFields&gt; of its message),
        /// under the query's filter, in its &lt;order&gt; and &lt;limit&gt;.
        /// </summary>
        private IEnumerable<XElement> Listing(XElement query, out string[] fields)
        {
            string type = (string) query.Attribute("type");
            string wanted = (string) query.Element("fields");
            if (type == "Messages")
            {
                fields = wanted != null ? wanted.Split(',') : Fields;
                return Page(query.Element("messages"));
            }
            IEnumerable<XElement> rows;
            if (type == "StatisticsClicks")
            {
                string[] own = wanted != null ? wanted.Split(',') : new[] { "MessageID", "IP", "User-Agent", "Date", "URL", "UrlName", "Format" };
                fields = own.Concat(((string) query.Element("messageFields") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
                HashSet<string> ids = query.Element("messageIds") == null ? null
                    : new HashSet<string>(Regex.Matches((string) query.Element("messageIds"), @"\d+").Cast<Match>().Select(m => m.Value));
                rows = Tracked(query, "clicked").Where(m => ids == null || ids.Contains((string) m.Attribute("MessageID")))
                    .SelectMany(m => m.Elements("click").Where(c => Matches(query, m, c))
                        .Select(c => new XElement("click", m.Attributes().Where(a => c.Attribute(a.Name) == null), c.Attributes())));
            }
            else
            {
                fields = wanted != null ? wanted.Split(',') : new[] { "MessageID", "To", "X-Receiver", "MessageDate", "SendDate", "OpenDate" };
                rows = Tracked(query, (string) query.Element("state") ?? "sent");
            }
            rows = Order(rows, (string) query.Element("order"));
            XElement limit = query.Element("limit");
            return limit == null ? rows : rows.Skip((int) limit.Element("offset")).Take((int) limit.Element("count"));
        }

        private void Listing(XElement query, XElement parent)
        {
            string[] fields;
            List<XElement> rows = Listing(query, out fields).ToList();
            Table(parent, fields, rows.Select(m => Row(m, fields)));
        }

        /// <summary>
        /// The messages of a state (sent, aborted; bounced, opened or clicked, which are sent ones),
        /// sent (or made, when not sent) within the &lt;sent&gt; days of a tracking query and
        /// answering its &lt;matches&gt;.
        /// </summary>
        private IEnumerable<XElement> Tracked(XElement query, string state)
        {
            XElement sent = query.Element("sent");
            string begin = sent == null ? string.Empty : (string) sent.Element("begin");
            string end = sent == null ? "9" : (string) sent.Element("end") + "T99";
            string status = state == "aborted" ? "aborted" : "sent";
            return Messages.Where(m =>
            {
                string day = (string) m.Attribute("SendDate") ?? (string) m.Attribute("MessageDate");
                return (string) m.Attribute("Status") == status && string.CompareOrdinal(day, begin) >= 0 && string.CompareOrdinal(day, end) <= 0
                    && (state != "bounced" || !string.IsNullOrEmpty((string) m.Attribute("Diagnostic")))
                    && (state != "opened" || !string.IsNullOrEmpty((string) m.Attribute("OpenDate")))
                    && (state != "clicked" || m.Elements("click").Any())
                    && Matches(query, m, null);
            });
        }

        /// <summary>
        /// Whether a message (and one of its clicks, for a click row) answers the &lt;matches&gt; of a
        /// query, joined by their operator (or, unless "and"); a condition on a click's column holds
        /// for a message when it holds for one of its clicks.
        /// </summary>
        private static bool Matches(XElement query, XElement message, XElement click)
        {
            XElement matches = query.Element("matches");
            List<XElement> conditions = matches == null ? new List<XElement>() : matches.Elements("match").ToList();
            if (conditions.Count == 0)
                return true;
            Func<XElement, bool> holds = match =>
            {
                string kind = (string) match.Attribute("kind"), column = (string) match.Attribute("column");
                if (kind == "Hit")
                    return (click != null ? new[] { click } : message.Elements("click")).Any(c => Compare((string) c.Attribute(column), (string) match.Attribute("relation"), match.Value));
                XElement field = message.Elements("field").FirstOrDefault(f => string.Equals((string) f.Attribute("name"), column, StringComparison.OrdinalIgnoreCase));
                string value = kind == "Shared" ? (string) field : (string) message.Attribute(column) ?? (string) field;
                return Compare(value, (string) match.Attribute("relation"), match.Value);
            };
            return (string) matches.Attribute("operator") == "and" ? conditions.All(holds) : conditions.Any(holds);
        }

        /// <summary>
        /// A value against a condition's: as days when the condition's is a date, as numbers when
        /// both are, else as text without regard to case.
        /// </summary>
        private static bool Compare(string value, string relation, string operand)
        {
            value = value ?? string.Empty;
            switch (relation)
            {
                case "IsEmpty":
                case "IsNull":
                    return value.Length == 0;
                case "IsNotEmpty":
                case "IsNotNull":
                    return value.Length > 0;
                case "Contains":
                    return value.IndexOf(operand, StringComparison.OrdinalIgnoreCase) >= 0;
                case "DoesNotContain":
                    return value.IndexOf(operand, StringComparison.OrdinalIgnoreCase) < 0;
                case "BeginsWith":
                    return value.StartsWith(operand, StringComparison.OrdinalIgnoreCase);
                case "EndsWith":
                    return value.EndsWith(operand, StringComparison.OrdinalIgnoreCase);
            }
            int order;
            DateTime day, date;
            double a, b;
            if (Regex.IsMatch(operand, @"^\d{4}-\d{1,2}-\d{1,2}$") && DateTime.TryParse(operand, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out day))
                order = !DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date) ? -1 : date.Date.CompareTo(day);
            else if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out a)
                && double.TryParse(operand, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out b))
                order = a.CompareTo(b);
            else
                order = string.Compare(value, operand, StringComparison.OrdinalIgnoreCase);
            switch (relation)
            {
                case "Is":
                    return order == 0;
                case "IsNot":
                    return order != 0;
                case "IsLower":
                    return order < 0;
                case "IsLowerOrEqual":
                    return order <= 0;
                case "IsHigher":
                    return order > 0;
                case "IsHigherOrEqual":
                    return order >= 0;
            }
            throw Engine.Error("The tracking filter does not take the relation " + relation);
        }

        /// <summary>
        /// Rows in the order asked, "+Field" or "-Field"; numbers as numbers.
        /// </summary>
        private static IEnumerable<XElement> Order(IEnumerable<XElement> messages, string order)
        {
            if (!string.IsNullOrEmpty(order))
            {
                string field = order.Substring(1);
                Func<XElement, object> key = m => field == "MessageID" || field == "Size" || field == "RetryCount" || field == "OpenCount"
                    ? (object) ((long?) m.Attribute(field) ?? 0) : ((string) m.Attribute(field) ?? string.Empty).ToLowerInvariant();
                messages = order[0] == '-' ? messages.OrderByDescending(key) : messages.OrderBy(key);
            }
            return messages;
        }

        private IEnumerable<XElement> Page(XElement selection)
        {
            IEnumerable<XElement> messages = Order(Select(selection), (string) selection.Element("order"));
            string positions = (string) selection.Element("positions");
            if (!string.IsNullOrEmpty(positions))
            {
                string[] range = positions.Split(new[] { ".." }, StringSplitOptions.None);
                int first = int.Parse(range[0]);
                messages = messages.Skip(first).Take(int.Parse(range[1]) - first + 1);
            }
            return messages;
        }

        /// <summary>
        /// A listing query with a &lt;format&gt;: its rows as CSV in the asked code page.
        /// </summary>
        internal byte[] Csv(string xml)
        {
            XElement query = XElement.Parse(xml);
            XElement format = query.Element("format");
            string separator = (string) format.Element("separator");
            Encoding encoding;
            try
            {
                encoding = Encoding.GetEncoding((int) format.Element("codePage"));
            }
            catch (Exception)
            {
                encoding = Encoding.UTF8;
            }
            string[] fields;
            List<XElement> rows = Listing(query, out fields).ToList();
            StringBuilder csv = new StringBuilder();
            csv.AppendLine(string.Join(separator, fields));
            foreach (XElement message in rows)
                csv.AppendLine(string.Join(separator, fields.Select(f => Quote(Value(message, f), separator))));
            return encoding.GetBytes(csv.ToString());
        }

        private static string Quote(string value, string separator)
        {
            return value.Contains(separator) || value.Contains("\"") || value.Contains("\n") ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }
    }
}
