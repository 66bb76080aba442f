// Stand-in for the welnoRen mail engine: the project of a mailing, opened by its id
// "account\name": database infos of list sources, list cursors (a list's holding the records its
// filtering selects), web contents, message previews and incoming-message simulation. Lists are
// read through ADODB; "%ProjectDir%" in a connection string stands for the project folder, and a
// shared list is the database <name>.mdb of the account folder.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ADODB;
using welnoRenSrv;

namespace welnoRenClient
{
    public class MilProjectClass : IMilProject
    {
        /// <summary>
        /// The error of a list the project does not hold.
        /// </summary>
        private const int ListNotFound = unchecked((int) 0xC0EA0825);

        private string _id;

        /// <summary>
        /// The cursors handed out, by connection string and query: asked for again, the same cursor
        /// comes back (run again when a refresh is asked), so the fields read from it stay good.
        /// </summary>
        private readonly Dictionary<string, MilList> _lists = new Dictionary<string, MilList>();

        public bool IsOpen => _id != null;

        public void Open(string mailingId)
        {
            if (!Directory.Exists(Engine.MailingDir(mailingId)))
                throw Engine.Error("Unknown mailing: " + mailingId);
            _id = mailingId;
        }

        public void Close()
        {
            foreach (MilList list in _lists.Values)
                list.Close();
            _lists.Clear();
            _id = null;
        }

        private static string Value(string connectString, string key)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectString };
            object value;
            return builder.TryGetValue(key, out value) ? value.ToString() : string.Empty;
        }

        /// <summary>
        /// The connection string as the data source needs it: the project folder in place of
        /// %ProjectDir%, local separators in the data source's path, a shared list's database file.
        /// </summary>
        private string Full(string connectString)
        {
            if (Regex.IsMatch(connectString, @"^\s*Provider\s*=\s*welnoRen Shared List\s*(;|$)", RegexOptions.IgnoreCase))
                connectString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(Engine.Entry(Engine.PubDir, Engine.AccountName(_id)), Value(connectString, "Data Source") + ".mdb");
            connectString = Regex.Replace(connectString, "%ProjectDir%", Engine.ProjectDir(Engine.MailingDir(_id)).Replace("$", "$$"), RegexOptions.IgnoreCase);
            return Regex.Replace(connectString, @"(Data Source\s*=\s*)([^;]*)", m => m.Groups[1].Value + Engine.Local(m.Groups[2].Value), RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// A shared list has no query of its own: its records are the table of its database.
        /// </summary>
        private static string Query(string connectString, string full, string sql)
        {
            if (string.IsNullOrWhiteSpace(sql) && Regex.IsMatch(connectString, @"^\s*Provider\s*=\s*welnoRen Shared List\s*(;|$)", RegexOptions.IgnoreCase))
                return "SELECT * FROM [" + Tables(full).FirstOrDefault() + "]";
            return sql;
        }

        private static string Quoting(string connectString)
        {
            string driver = Value(connectString, "Extended Properties") + Value(connectString, "Driver");
            if (Regex.IsMatch(driver, "MySQL|MariaDB", RegexOptions.IgnoreCase))
                return "` `";
            return Regex.IsMatch(driver, "Postgre", RegexOptions.IgnoreCase) ? "\" \"" : "[ ]";
        }

        /// <summary>
        /// Answers &lt;query type="Source|Infos|Tables,Infos|All|Fields,Infos"&gt; from the data source.
        /// </summary>
        public string QueryDatabaseInfos(string connectString, string query)
        {
            XElement request = XElement.Parse(query);
            string type = (string) request.Attribute("type");
            string full = Full(connectString);
            XElement result = new XElement("result", new XAttribute("type", type), new XElement("source", Value(full, "Data Source")));
            if (type == "Source")
                return result.ToString();
            string quoting = Quoting(full);
            result.Add(new XElement("connectString", connectString), new XElement("provider", Value(full, "Provider")), new XElement("quotingChars", quoting));
            if (type == "All" || type.StartsWith("Tables"))
                result.Add(new XElement("tables", Tables(full).Select(t => new XElement("table", new XAttribute("name", t),
                    type == "All" ? Columns(full, "SELECT * FROM " + quoting[0] + t + quoting[2] + " WHERE 1 = 0") : null))));
            if (type.StartsWith("Fields"))
            {
                string sql = Query(connectString, full, (string) request.Element("select"));
                result.Add(new XElement("select", new XAttribute("sql", sql), Columns(full, sql)));
            }
            return result.ToString();
        }

        private static IEnumerable<string> Tables(string connectString)
        {
            string driver = Value(connectString, "Extended Properties") + Value(connectString, "Driver");
            string sql = Regex.IsMatch(driver, "MySQL|MariaDB", RegexOptions.IgnoreCase)
                ? "SELECT table_name FROM information_schema.tables WHERE table_schema = DATABASE()"
                : Regex.IsMatch(driver, "Postgre", RegexOptions.IgnoreCase)
                    ? "SELECT table_name FROM information_schema.tables WHERE table_schema = current_schema()"
                    : "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'";
            MilList tables = new MilList(connectString, sql);
            List<string> names = new List<string>();
            for (tables.position = 1; !tables.EOF; tables.Move(1))
                names.Add(Convert.ToString(tables.Records.Fields[0].Value));
            tables.Close();
            return names.OrderBy(n => n, StringComparer.OrdinalIgnoreCase);
        }

        private static IEnumerable<XElement> Columns(string connectString, string sql)
        {
            MilList list = new MilList(connectString, sql);
            List<XElement> columns = new List<XElement>();
            foreach (Field field in list.Records.Fields)
                columns.Add(new XElement("column", new XAttribute("name", field.Name), new XAttribute("type", field.Type.ToString().Substring(2))));
            list.Close();
            return columns;
        }

        internal static XElement ListSource(XElement mil, MIL_LIST_TYPE type, string listName)
        {
            XElement lists = mil.Element(type == MIL_LIST_TYPE.MIL_LIST_TYPE_TO ? "Receivers" : "Blacklists");
            XElement source = lists == null ? null : lists.Elements("DataSource").FirstOrDefault(d => string.Equals((string) d.Attribute("name"), listName, StringComparison.OrdinalIgnoreCase));
            if (source == null)
                throw new COMException("The project holds no list " + listName, ListNotFound);
            return source;
        }

        /// <summary>
        /// A cursor of its own over the records of a list of the project (a DataSource element of
        /// its project file).
        /// </summary>
        internal MilList List(XElement source)
        {
            string connectString = ConnectString(source);
            return new MilList(Full(connectString), Query(connectString, Full(connectString), (string) source.Element("ReceiversQuery")), () => Convert.ToString(source.Element("Filtering")));
        }

        /// <summary>
        /// The Filtering element of a list of the project as its file holds it now (read again
        /// when the file has changed).
        /// </summary>
        private Func<string> Filtering(MIL_LIST_TYPE type, string listName)
        {
            string id = _id, filtering = null;
            FileInfo read = null;
            return () =>
            {
                FileInfo file = new FileInfo(Engine.Entry(Engine.ProjectDir(Engine.MailingDir(id)), Engine.MailingName(id) + ".mil"));
                if (read == null || file.Exists && (file.LastWriteTimeUtc != read.LastWriteTimeUtc || file.Length != read.Length))
                {
                    read = file;
                    try
                    {
                        filtering = Convert.ToString(ListSource(Engine.LoadMil(id), type, listName).Element("Filtering"));
                    }
                    catch (COMException)
                    {
                        filtering = null;
                    }
                }
                return filtering;
            };
        }

        private static string ConnectString(XElement source)
        {
            return new MilConnectString { connectString = (string) source.Element("Connection"), Password = (string) source.Element("Password") }.GetFullConnectString();
        }

        public IMilList GetListEx(MIL_LIST_TYPE type, string listName, bool forceRefresh)
        {
            XElement source = ListSource(Engine.LoadMil(_id), type, listName);
            return Cursor(type + "\n" + listName.ToLowerInvariant() + "\n", ConnectString(source), (string) source.Element("ReceiversQuery"), forceRefresh, Filtering(type, listName));
        }

        public IMilList CreateAdoListEx(string connectString, string sqlQuery, bool forceRefresh)
        {
            return Cursor(string.Empty, connectString, sqlQuery, forceRefresh, null);
        }

        /// <summary>
        /// The cursor of a list of the project (named by its type and name) or of a query.
        /// </summary>
        private MilList Cursor(string list, string connectString, string sqlQuery, bool forceRefresh, Func<string> filtering)
        {
            string full = Full(connectString);
            sqlQuery = Query(connectString, full, sqlQuery);
            MilList cursor;
            if (!_lists.TryGetValue(list + full + "\n" + sqlQuery, out cursor))
                _lists.Add(list + full + "\n" + sqlQuery, cursor = new MilList(full, sqlQuery, filtering));
            else if (forceRefresh)
                cursor.Close();
            return cursor;
        }

        /// <summary>
        /// Fetches the web page of an Http content of the project.
        /// </summary>
        public string GetHttpContent(string contentName)
        {
            XElement content = Renderer.Contents(Engine.LoadMil(_id)).FirstOrDefault(c => string.Equals((string) c.Attribute("name"), contentName, StringComparison.OrdinalIgnoreCase));
            if (content == null)
                throw Engine.Error("The project holds no content " + contentName);
            string type;
            byte[] body = Renderer.Fetch(_id, content, null, out type);
            return new XElement("xemill", new XElement("headers", new XElement("header", new XAttribute("name", "Content-Type"), new XAttribute("value", type))),
                new XElement("body", Convert.ToBase64String(body))).ToString();
        }

        /// <summary>
        /// Reports what the engine makes of a received message. This engine runs no incoming
        /// rules: such a message is only put in the inbox.
        /// </summary>
        public string SimulateIncomingMessage(byte[] message)
        {
            MimeEntity received = new MimeEntity(message, string.Empty);
            StringBuilder report = new StringBuilder();
            foreach (string header in new[] { "From", "To", "Subject", "Date", "Message-ID" })
                report.AppendFormat("{0}: {1}\r\n", header, received.GetHeader(header));
            report.AppendFormat("Size: {0} bytes, {1} part(s)\r\n", message.Length, Math.Max(1, received.PartCount));
            report.Append("The incoming rules are not run by this engine: the message goes to the inbox.\r\n");
            return report.ToString();
        }

        /// <summary>
        /// The message the render makes for the record at a position of a receivers list.
        /// </summary>
        public object GetMessagePreview(string listName, int position)
        {
            XElement mil = Engine.LoadMil(_id);
            XElement source = ListSource(mil, MIL_LIST_TYPE.MIL_LIST_TYPE_TO, listName);
            // The list's own cursor, whose records are in the order it was sorted in.
            MilList list = (MilList) GetListEx(MIL_LIST_TYPE.MIL_LIST_TYPE_TO, listName, false);
            list.position = position;
            if (list.EOF || list.BOF)
                throw Engine.Error("The list " + listName + " has no record " + position);
            return new MimeEntity(Renderer.Message(_id, mil, source, list.Record), string.Empty) { MailingId = _id };
        }
    }
}
