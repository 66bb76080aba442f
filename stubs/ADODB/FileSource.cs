// Stand-in for the OLE DB providers that read files and documents rather than a database server:
// Jet/ACE over a folder of CSV/text files and over an Excel workbook, Jet over an Access file made
// elsewhere (through Debian's odbc-mdbtools) and the engine's welnoRenConnector over an XML
// document. The source is read into an in-memory SQLite database (a file, sheet or element name a
// table) that the recordsets query; text tables are written back to their files after a change,
// the other sources are read-only.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ExcelDataReader;
using Mono.Data.Sqlite;

namespace ADODB
{
    internal static class FileSource
    {
        internal static SqliteConnection Memory()
        {
            SqliteConnection db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            return db;
        }

        /// <summary>
        /// True for the files the program makes (SQLite), and for a file not there yet.
        /// </summary>
        internal static bool IsSqlite(string file)
        {
            if (!File.Exists(file))
                return true;
            byte[] head = new byte[16];
            using (FileStream stream = File.OpenRead(file))
                stream.Read(head, 0, head.Length);
            return Encoding.ASCII.GetString(head) == "SQLite format 3\0";
        }

        /// <summary>
        /// Jet's Delimited(c) format, else a comma.
        /// </summary>
        private static char Delimiter(string properties)
        {
            Match m = Regex.Match(properties, @"FMT\s*=\s*Delimited\((.)\)", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value[0] : Regex.IsMatch(properties, @"FMT\s*=\s*TabDelimited", RegexOptions.IgnoreCase) ? '\t' : ',';
        }

        private static bool Header(string properties)
        {
            return !Regex.IsMatch(properties, @"HDR\s*=\s*No", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Every .csv and .txt file of the folder is a table named like the file with its dot a '#'
        /// (a view keeps the file's own name), the first line holding the column names.
        /// </summary>
        internal static void ReadText(SqliteConnection db, string folder, string properties)
        {
            if (!Directory.Exists(folder))
                throw new DirectoryNotFoundException("'" + folder + "' is not a valid path.");
            char delimiter = Delimiter(properties);
            foreach (string file in Directory.GetFiles(folder).Where(f => Regex.IsMatch(f, @"\.(csv|txt)$", RegexOptions.IgnoreCase)))
            {
                List<string[]> lines = ReadCsv(File.ReadAllText(file), delimiter);
                string[] columns = Header(properties) && lines.Count > 0 ? lines[0] : new string[lines.Count > 0 ? lines[0].Length : 0];
                columns = columns.Select((c, i) => string.IsNullOrWhiteSpace(c) ? "F" + (i + 1) : c.Trim()).ToArray();
                string name = Path.GetFileName(file);
                Fill(db, name.Replace('.', '#'), columns, columns.Select(c => "VARCHAR").ToArray(),
                    lines.Skip(Header(properties) ? 1 : 0).Select(l => columns.Select((c, i) => i < l.Length && l[i].Length > 0 ? (object) l[i] : DBNull.Value).ToArray()));
                Run(db, "CREATE VIEW " + Quote(name) + " AS SELECT * FROM " + Quote(name.Replace('.', '#')));
            }
        }

        /// <summary>
        /// Writes every table back to its file in the folder, as it was read.
        /// </summary>
        internal static void WriteText(SqliteConnection db, string folder, string properties)
        {
            string delimiter = Delimiter(properties).ToString();
            foreach (string table in Names(db, "table"))
            {
                StringBuilder text = new StringBuilder();
                using (DbCommand command = new SqliteCommand("SELECT * FROM " + Quote(table), db))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    if (Header(properties))
                        text.Append(string.Join(delimiter, Enumerable.Range(0, reader.FieldCount).Select(i => Csv(reader.GetName(i), delimiter)))).Append("\r\n");
                    while (reader.Read())
                        text.Append(string.Join(delimiter, Enumerable.Range(0, reader.FieldCount).Select(i => Csv(Convert.ToString(reader.GetValue(i)), delimiter)))).Append("\r\n");
                }
                File.WriteAllText(Path.Combine(folder, table.Replace('#', '.')), text.ToString());
            }
        }

        private static string Csv(string value, string delimiter)
        {
            return value.IndexOfAny((delimiter + "\"\r\n").ToCharArray()) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        internal static List<string[]> ReadCsv(string text, char delimiter)
        {
            List<string[]> lines = new List<string[]>();
            List<string> line = new List<string>();
            StringBuilder value = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : '\n';
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                        value.Append(text[++i]);
                    else if (c == '"')
                        quoted = false;
                    else if (i < text.Length)
                        value.Append(c);
                }
                else if (c == '"')
                    quoted = any = true;
                else if (c == delimiter || c == '\n')
                {
                    line.Add(value.ToString().TrimEnd('\r'));
                    value.Clear();
                    any |= c == delimiter;
                    if (c == '\n')
                    {
                        if (any || line[0].Length > 0)
                            lines.Add(line.ToArray());
                        line.Clear();
                        any = false;
                    }
                }
                else
                    value.Append(c);
            }
            return lines;
        }

        /// <summary>
        /// Every sheet of the workbook is a table "Sheet$", its first row holding the column names
        /// (unless HDR=No); a column is typed after its first value.
        /// </summary>
        internal static void ReadExcel(SqliteConnection db, string file, string properties)
        {
            using (FileStream stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
                do
                {
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray();
                        if (row.Any(v => v != null && !(v is DBNull)))
                            rows.Add(row.Select(v => v ?? DBNull.Value).ToArray());
                    }
                    int width = rows.Count == 0 ? 0 : rows.Max(r => r.Length);
                    string[] columns = Enumerable.Range(0, width).Select(i => Header(properties) && rows.Count > 0 && i < rows[0].Length && !(rows[0][i] is DBNull)
                        ? Convert.ToString(rows[0][i]).Trim() : "F" + (i + 1)).ToArray();
                    if (Header(properties) && rows.Count > 0)
                        rows.RemoveAt(0);
                    string[] types = Enumerable.Range(0, width).Select(i => SqlType(rows.Select(r => i < r.Length ? r[i] : DBNull.Value).FirstOrDefault(v => !(v is DBNull))?.GetType())).ToArray();
                    Fill(db, reader.Name + "$", columns, types, rows);
                }
                while (reader.NextResult());
        }

        private static string SqlType(Type type)
        {
            return type == typeof(double) || type == typeof(float) || type == typeof(decimal) ? "DOUBLE" : type == typeof(int) || type == typeof(short) || type == typeof(long) || type == typeof(byte)
                ? "INTEGER" : type == typeof(DateTime) ? "DATETIME" : type == typeof(bool) ? "BIT" : "VARCHAR";
        }

        /// <summary>
        /// An Access file made elsewhere, its tables copied through the MDB Tools ODBC driver.
        /// </summary>
        internal static void ReadAccess(SqliteConnection db, string file)
        {
            using (OdbcConnection access = new OdbcConnection("Driver={MDBTools};DBQ=" + file))
            {
                access.Open();
                foreach (DataRow table in access.GetSchema("Tables").Rows)
                {
                    string name = (string) table["TABLE_NAME"];
                    if (name.StartsWith("MSys", StringComparison.OrdinalIgnoreCase))
                        continue;
                    using (OdbcCommand command = new OdbcCommand("SELECT * FROM [" + name + "]", access))
                    using (OdbcDataReader reader = command.ExecuteReader())
                    {
                        List<object[]> rows = new List<object[]>();
                        while (reader.Read())
                        {
                            object[] row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            rows.Add(row);
                        }
                        Fill(db, name, Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray(),
                            Enumerable.Range(0, reader.FieldCount).Select(i => SqlType(reader.GetFieldType(i))).ToArray(), rows);
                    }
                }
            }
        }

        /// <summary>
        /// The XML document at a URL (a file: URL, or http: with the user's credentials).
        /// </summary>
        internal static XDocument LoadXml(string url, string user, string password)
        {
            using (WebClient client = new WebClient())
            {
                if (!string.IsNullOrEmpty(user))
                    client.Credentials = new NetworkCredential(user, password);
                using (Stream stream = client.OpenRead(url))
                    return XDocument.Load(stream);
            }
        }

        /// <summary>
        /// The children of an element are the rows: one table for each of their names, its columns
        /// their attributes and child elements in the order first met.
        /// </summary>
        internal static void ReadXml(SqliteConnection db, XElement rows)
        {
            foreach (IGrouping<XName, XElement> table in rows.Elements().GroupBy(e => e.Name))
            {
                List<string> columns = new List<string>();
                foreach (XElement row in table)
                    columns.AddRange(row.Attributes().Where(a => !a.IsNamespaceDeclaration).Select(a => a.Name.LocalName)
                        .Concat(row.Elements().Select(e => e.Name.LocalName)).Where(c => !columns.Contains(c)).Distinct().ToList());
                Fill(db, table.Key.LocalName, columns, columns.Select(c => "VARCHAR").ToArray(), table.Select(row => columns.Select(c =>
                    (object) ((string) row.Attributes().FirstOrDefault(a => a.Name.LocalName == c) ?? (string) row.Elements().FirstOrDefault(e => e.Name.LocalName == c)) ?? DBNull.Value).ToArray()));
            }
        }

        private static void Fill(SqliteConnection db, string table, IList<string> columns, IList<string> types, IEnumerable<object[]> rows)
        {
            Run(db, "CREATE TABLE " + Quote(table) + " (" + string.Join(", ", columns.Select((c, i) => Quote(c) + " " + types[i])) + ")");
            using (SqliteTransaction transaction = db.BeginTransaction())
            {
                string insert = "INSERT INTO " + Quote(table) + " VALUES (" + string.Join(", ", columns.Select(c => "?")) + ")";
                foreach (object[] row in rows)
                    using (SqliteCommand command = new SqliteCommand(insert, db, transaction))
                    {
                        for (int i = 0; i < columns.Count; i++)
                            command.Parameters.Add(new SqliteParameter { Value = i < row.Length ? row[i] : DBNull.Value });
                        command.ExecuteNonQuery();
                    }
                transaction.Commit();
            }
        }

        private static IEnumerable<string> Names(SqliteConnection db, string type)
        {
            List<string> names = new List<string>();
            using (SqliteCommand command = new SqliteCommand("SELECT name FROM sqlite_master WHERE type = '" + type + "'", db))
            using (DbDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
            return names;
        }

        private static void Run(SqliteConnection db, string sql)
        {
            using (SqliteCommand command = new SqliteCommand(sql, db))
                command.ExecuteNonQuery();
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
