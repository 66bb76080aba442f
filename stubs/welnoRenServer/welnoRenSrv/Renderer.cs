// Stand-in for the welnoRen mail engine: the render. It makes one MIME message for each record of
// the active receivers lists whose address is not on an active blacklist, from the project's
// header and contents, and puts it in the outbox. "{Field}" in the header and in text contents is
// replaced by the record's value; script blocks ("<% %>") are not run, they are left out. An inline
// content has its file name as Content-ID, so that a body shows it with "cid:<file name>". A content
// whose Enabled is "Condition" goes only into the messages of the records its conditions select, and
// the web page of an Http content is fetched for each message with the fields it sends.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using welnoRenClient;

namespace welnoRenSrv
{
    internal static class Renderer
    {
        internal static IEnumerable<XElement> Contents(XElement mil)
        {
            XElement contents = mil.Element("Contents");
            return contents == null ? new XElement[0] : contents.Elements("Content");
        }

        private static IEnumerable<XElement> Active(XElement mil, string lists)
        {
            XElement element = mil.Element(lists);
            return element == null ? new XElement[0] : element.Elements("DataSource").Where(d => (string) d.Attribute("active") != "0");
        }

        private static IEnumerable<IDictionary<string, object>> Records(MilProjectClass project, XElement source)
        {
            MilList list = project.List(source);
            try
            {
                for (list.position = 1; !list.EOF; list.Move(1))
                    yield return list.Record;
            }
            finally
            {
                list.Close();
            }
        }

        private static string Field(IDictionary<string, object> record, XElement source, string element)
        {
            object value;
            string name = (string) source.Element(element);
            return name != null && record.TryGetValue(name, out value) ? Convert.ToString(value).Trim() : string.Empty;
        }

        internal static void Render(Store store, string id, bool resume)
        {
            store.Render = 51;
            Stopwatch watch = Stopwatch.StartNew();
            int count = 0;
            long bytes = 0;
            try
            {
                XElement mil = Engine.LoadMil(id);
                MilProjectClass project = new MilProjectClass();
                project.Open(id);
                HashSet<string> left = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (XElement source in Active(mil, "Blacklists"))
                    foreach (IDictionary<string, object> record in Records(project, source))
                        left.Add(Field(record, source, "EMailField"));
                if (resume)
                    foreach (XElement message in store.Messages)
                        left.Add((string) message.Attribute("X-Receiver") ?? string.Empty);
                bool duplicates = (string) (mil.Element("Render") ?? new XElement("Render")).Element("NoDuplicates") != "1";
                foreach (XElement source in Active(mil, "Receivers"))
                    foreach (IDictionary<string, object> record in Records(project, source))
                    {
                        string email = Field(record, source, "EMailField");
                        if (email.Length == 0 || left.Contains(email))
                            continue;
                        if (!duplicates)
                            left.Add(email);
                        byte[] message = Message(id, mil, source, record);
                        XElement added = store.Add(Store.Outbox, message, "sendpending", email);
                        foreach (string column in StatisticsColumns(mil))
                            if (record.ContainsKey(column))
                                added.Add(new XElement("field", new XAttribute("name", column), Convert.ToString(record[column])));
                        count++;
                        bytes += message.Length;
                    }
                store.Render = 54;
                store.Log(string.Format("Render completed: {0} message(s) put in the outbox", count));
            }
            catch (Exception e)
            {
                store.Render = 53;
                store.Log("Render aborted: " + e.Message);
            }
            store.Count("totalMessagesRendered", count);
            store.Count("totalBytesRendered", bytes);
            store.Count("totalRenderTime", watch.ElapsedMilliseconds);
            if (store.Render == 54 && store.Mailer == 2)
                store.Send();
        }

        /// <summary>
        /// The list columns recorded with each message for the tracking, when the project records
        /// statistics: its Statistics Fields, "[Email], Name,..".
        /// </summary>
        private static IEnumerable<string> StatisticsColumns(XElement mil)
        {
            XElement statistics = mil.Element("Statistics");
            if (statistics == null || (string) statistics.Element("Enabled") != "1")
                return new string[0];
            return ((string) statistics.Element("Fields") ?? string.Empty).Split(',').Select(c => c.Trim())
                .Select(c => c.StartsWith("[") && c.EndsWith("]") ? c.Substring(1, c.Length - 2) : c).Where(c => c.Length > 0);
        }

        /// <summary>
        /// The message of one record of a receivers list (a DataSource element).
        /// </summary>
        internal static byte[] Message(string id, XElement mil, XElement source, IDictionary<string, object> record)
        {
            Func<string, string> fill = text => Regex.Replace(text ?? string.Empty, @"\{([^{}]+)\}", m =>
            {
                object value;
                return record.TryGetValue(m.Groups[1].Value.Trim(), out value) ? Convert.ToString(value) : m.Value;
            });
            XElement header = mil.Element("Header") ?? new XElement("Header");
            Encoding encoding;
            try
            {
                encoding = Encoding.GetEncoding((int?) (mil.Element("Render") ?? new XElement("Render")).Element("CodePage") ?? 65001);
            }
            catch (Exception)
            {
                encoding = Encoding.UTF8;
            }

            string email = Field(record, source, "EMailField");
            string name = (Field(record, source, "FirstNameField") + " " + Field(record, source, "LastNameField")).Trim();
            StringBuilder message = new StringBuilder();
            Action<string, string> add = (field, value) =>
            {
                if (!string.IsNullOrEmpty(value))
                    message.Append(field).Append(": ").Append(value).Append("\r\n");
            };
            add("From", Word(fill((string) header.Element("From")), encoding));
            add("Sender", fill((string) header.Element("Sender")));
            add("Reply-To", fill((string) header.Element("ReplyTo")));
            add("Organization", Word(fill((string) header.Element("Organization")), encoding));
            add("To", name.Length == 0 ? email : Word(name, encoding) + " <" + email + ">");
            add("Subject", Word(fill((string) header.Element("Subject")), encoding));
            add("Date", DateTime.UtcNow.ToString("r"));
            add("Message-ID", "<" + Guid.NewGuid().ToString("N") + "@" + Environment.MachineName + ">");
            string priority = (string) header.Element("Priority");
            add("X-Priority", priority == "3" ? null : priority);
            add("X-Receiver", email);
            add("MIME-Version", "1.0");

            List<XElement> contents = Contents(mil).Where(c => Enabled(c, source, record))
                .OrderBy(c => (int?) c.Attribute("index") ?? int.MaxValue).ToList();
            List<string> bodies = new List<string>();
            List<string> attachments = new List<string>();
            foreach (XElement content in contents)
            {
                string type;
                byte[] data = Data(id, content, fill, encoding, record, out type);
                string fileName = Path.GetFileName(Engine.Local(fill((string) content.Element("FileName") ?? string.Empty)));
                // Each part carries the name of its content, by which the program finds it in the preview.
                string description = "Content-Description: " + Word((string) content.Attribute("name") ?? fileName, encoding) + "\r\n";
                if ((string) content.Element("MessageBody") == "yes" && type.StartsWith("text/"))
                    bodies.Add(description + Leaf(type, data, null));
                else if ((string) content.Element("Disposition") == "Inline")
                    attachments.Add(description + Leaf(type, data, "inline; filename=\"" + fileName + "\"\r\nContent-ID: <" + fileName + ">"));
                else
                    attachments.Add(description + Leaf(type, data, "attachment; filename=\"" + fileName + "\""));
            }
            bodies.Sort((a, b) => a.Contains("text/html").CompareTo(b.Contains("text/html")));
            string body = bodies.Count == 0 ? Leaf("text/plain; charset=" + encoding.WebName, new byte[0], null)
                : bodies.Count == 1 ? bodies[0] : Multi("alternative", bodies);
            message.Append(attachments.Count == 0 ? body : Multi("mixed", new[] { body }.Concat(attachments)));
            return Encoding.ASCII.GetBytes(message.ToString());
        }

        private static string Word(string text, Encoding encoding)
        {
            return text.All(c => c < 128) ? text : "=?" + encoding.WebName + "?B?" + Convert.ToBase64String(encoding.GetBytes(text)) + "?=";
        }

        private static string Leaf(string type, byte[] data, string disposition)
        {
            return "Content-Type: " + type + "\r\nContent-Transfer-Encoding: base64\r\n" + (disposition == null ? string.Empty : "Content-Disposition: " + disposition + "\r\n")
                + "\r\n" + Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks) + "\r\n";
        }

        private static string Multi(string subtype, IEnumerable<string> parts)
        {
            string boundary = "=_" + Guid.NewGuid().ToString("N");
            return "Content-Type: multipart/" + subtype + "; boundary=\"" + boundary + "\"\r\n\r\n"
                + string.Concat(parts.Select(p => "--" + boundary + "\r\n" + p)) + "--" + boundary + "--\r\n";
        }

        /// <summary>
        /// The bytes of a content: a project file, or the web page of an Http content; text is
        /// personalized and written in the mailing's charset, which its type then names.
        /// </summary>
        private static byte[] Data(string id, XElement content, Func<string, string> fill, Encoding encoding, IDictionary<string, object> record, out string type)
        {
            string file = fill((string) content.Element("FileName") ?? string.Empty);
            byte[] data;
            type = (string) content.Element("ContentType");
            if ((string) content.Attribute("type") == "Http")
            {
                string fetched;
                data = Fetch(id, content, record, out fetched);
                type = string.IsNullOrEmpty(type) ? fetched : type;
            }
            else
                data = File.ReadAllBytes(Path.IsPathRooted(Engine.Local(file)) ? Engine.Local(file) : Engine.ProjectFile(Engine.MailingDir(id), file));
            if (string.IsNullOrEmpty(type))
            {
                string extension = Path.GetExtension(file).ToLowerInvariant();
                type = extension.StartsWith(".htm") ? "text/html" : extension == ".txt" ? "text/plain" : "application/octet-stream";
            }
            if (!type.StartsWith("text/"))
                return data;
            // Text is read in the charset of its type, if it names one, and written in the mailing's.
            Match charset = Regex.Match(type, @"charset=""?([^"";\s]+)", RegexOptions.IgnoreCase);
            Encoding source = encoding;
            try
            {
                source = charset.Success ? Encoding.GetEncoding(charset.Groups[1].Value) : encoding;
            }
            catch (ArgumentException)
            {
            }
            string text = fill(Regex.Replace(source.GetString(data), "<%.*?%>", string.Empty, RegexOptions.Singleline));
            type = type.Split(';')[0] + "; charset=" + encoding.WebName;
            return encoding.GetBytes(text);
        }

        /// <summary>
        /// Whether a content goes into the message of a record (a DataSource element and its
        /// values): not when its Enabled is "No"; when it is "Condition", only if its conditions
        /// (&lt;Field list name type relation value/&gt;, joined by the operator "and" or "or") are
        /// met, a condition on another list than the record's being unmet.
        /// </summary>
        internal static bool Enabled(XElement content, XElement source, IDictionary<string, object> record)
        {
            string enabled = (string) content.Element("Enabled");
            if (enabled != "Condition")
                return enabled != "No";
            XElement conditions = content.Element("Conditions") ?? new XElement("Conditions");
            Func<XElement, bool> met = field => string.Equals((string) field.Attribute("list"), (string) source.Attribute("name"), StringComparison.OrdinalIgnoreCase)
                && Meets(record.TryGetValue((string) field.Attribute("name") ?? string.Empty, out object value) ? value : null,
                    (string) field.Attribute("relation"), Regex.Replace((string) field.Attribute("value") ?? string.Empty, "^constant:", string.Empty));
            return (string) conditions.Attribute("operator") == "and" ? conditions.Elements("Field").All(met) : conditions.Elements("Field").Any(met);
        }

        /// <summary>
        /// Whether a value of a record stands in a relation to a constant (as the condition saves
        /// it: numbers in the invariant culture, dates in the XML format, True or False): numbers,
        /// dates and yes/no values compare as such, text ignoring case; a pattern matches with * for
        /// any text and ? for any character.
        /// </summary>
        internal static bool Meets(object value, string relation, string constant)
        {
            string text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
            if (relation == "IsEmpty" || relation == "IsNull")
                return text.Length == 0;
            if (relation == "IsNotEmpty" || relation == "IsNotNull")
                return text.Length > 0;
            int order;
            if (value is DateTime)
                order = ((DateTime) value).CompareTo(XmlConvert.ToDateTime(constant, XmlDateTimeSerializationMode.RoundtripKind));
            else if (value is bool)
                order = ((bool) value).CompareTo(bool.Parse(constant));
            else if (value != null && !(value is string))
                order = Convert.ToDouble(value, CultureInfo.InvariantCulture).CompareTo(double.Parse(constant, CultureInfo.InvariantCulture));
            else
                order = string.Compare(text, constant, StringComparison.OrdinalIgnoreCase);
            string pattern = "^" + Regex.Escape(constant).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            switch (relation)
            {
                case "Is": return order == 0;
                case "IsNot": return order != 0;
                case "IsLower": return order < 0;
                case "IsLowerOrEqual": case "IsAtMost": return order <= 0;
                case "IsHigher": return order > 0;
                case "IsHigherOrEqual": case "IsAtLeast": return order >= 0;
                case "BeginsWith": return text.StartsWith(constant, StringComparison.OrdinalIgnoreCase);
                case "EndsWith": return text.EndsWith(constant, StringComparison.OrdinalIgnoreCase);
                case "Contains": return text.IndexOf(constant, StringComparison.OrdinalIgnoreCase) >= 0;
                case "DoesNotContain": return text.IndexOf(constant, StringComparison.OrdinalIgnoreCase) < 0;
                case "Matches": return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                case "DoesNotMatch": return !Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                default: return false;
            }
        }

        /// <summary>
        /// Gets the web page of an Http content (its FileName is the address), sending the fields
        /// of its Http\Sending element: in the address ("query string") or in the body ("post",
        /// with its EncodingType), their values in its Charset. A record field takes the value of
        /// the record the message is made for (none without a record), the server variables are
        /// CONTENT_NAME and PROJECT_PATH, and this engine keeps no session items.
        /// </summary>
        internal static byte[] Fetch(string id, XElement content, IDictionary<string, object> record, out string type)
        {
            XElement http = content.Element("Http") ?? new XElement("Http");
            Encoding charset;
            try
            {
                charset = Encoding.GetEncoding((string) http.Element("Charset") ?? "utf-8");
            }
            catch (ArgumentException)
            {
                charset = Encoding.UTF8;
            }
            Dictionary<string, string> variables = new Dictionary<string, string>
            {
                { "CONTENT_NAME", (string) content.Attribute("name") },
                { "PROJECT_PATH", Engine.ProjectDir(Engine.MailingDir(id)) }
            };
            Func<string, string> field = name => record != null && record.TryGetValue(name, out object value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : string.Empty;
            List<KeyValuePair<string, string>> query = new List<KeyValuePair<string, string>>(), posted = new List<KeyValuePair<string, string>>();
            foreach (XElement sent in (http.Element("Sending") ?? new XElement("Sending")).Elements())
            {
                List<KeyValuePair<string, string>> to = (string) sent.Attribute("method") == "post" ? posted : query;
                string value = (string) sent.Attribute("value") ?? string.Empty, prefix = (string) sent.Attribute("prefix") ?? string.Empty;
                Func<string, string> after = p => value.Substring(p.Length);
                if (sent.Name == "Field")
                    to.Add(new KeyValuePair<string, string>((string) sent.Attribute("name"),
                        value.StartsWith("record field:") ? field(after("record field:")) : value.StartsWith("constant:") ? after("constant:")
                            : value.StartsWith("server variable:") && variables.ContainsKey(after("server variable:")) ? variables[after("server variable:")] : string.Empty));
                else if ((string) sent.Attribute("values") == "record fields" && record != null)
                    to.AddRange(record.Keys.Select(k => new KeyValuePair<string, string>(prefix + k, field(k))));
                else if ((string) sent.Attribute("values") == "server variables")
                    to.AddRange(variables.Select(v => new KeyValuePair<string, string>(prefix + v.Key, v.Value)));
            }
            Func<string, string> escape = text => string.Concat(charset.GetBytes(text ?? string.Empty).Select(b =>
                char.IsLetterOrDigit((char) b) && b < 128 || "-_.~".IndexOf((char) b) >= 0 ? ((char) b).ToString() : "%" + b.ToString("X2")));
            Func<IEnumerable<KeyValuePair<string, string>>, string> encode = fields => string.Join("&", fields.Select(f => escape(f.Key) + "=" + escape(f.Value)));
            string address = (string) content.Element("FileName");
            if (query.Count > 0)
                address += (address.Contains("?") ? "&" : "?") + encode(query);
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(address);
            if (!string.IsNullOrEmpty((string) http.Element("UserName")))
                request.Credentials = new NetworkCredential((string) http.Element("UserName"), (string) http.Element("Password"));
            if (posted.Count > 0)
            {
                byte[] body;
                request.Method = "POST";
                if ((string) http.Element("EncodingType") == "multipart/form-data")
                {
                    string boundary = "=_" + Guid.NewGuid().ToString("N");
                    request.ContentType = "multipart/form-data; boundary=" + boundary;
                    body = charset.GetBytes(string.Concat(posted.Select(f => "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n")) + "--" + boundary + "--\r\n");
                }
                else
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                    body = Encoding.ASCII.GetBytes(encode(posted));
                }
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (MemoryStream page = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(page);
                type = response.ContentType;
                return page.ToArray();
            }
        }
    }
}
