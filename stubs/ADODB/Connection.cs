// Stand-in for COM ADO (ADODB) connections, over ADO.NET: Jet/ACE connection strings open SQLite
// database files through Mono.Data.Sqlite (Jet DDL mapped to SQLite where SQLite lacks it), or read a
// folder of text files, a workbook or an Access file made elsewhere (FileSource); MSDASQL strings open
// their ODBC connection string through System.Data.Odbc; welnoRenConnector reads an XML document.
// Errors are COMExceptions, as in ADO.
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace ADODB
{
    public class _Connection
    {
        internal DbConnection Db;

        public string ConnectionString { get; set; }

        public int State => (int) (Db == null ? ObjectStateEnum.adStateClosed : ObjectStateEnum.adStateOpen);

        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            if (ConnectionString != null)
                this.ConnectionString = ConnectionString;
            var given = new DbConnectionStringBuilder { ConnectionString = this.ConnectionString };
            string provider = Get(given, "Provider");
            DbConnection db;
            string properties = Get(given, "Extended Properties");
            ReadOnly = false;
            Written = null;
            if (Regex.IsMatch(provider, @"^Microsoft\.(Jet|ACE)\.OLEDB", RegexOptions.IgnoreCase))
            {
                // The file must exist, as with Jet; Windows separators are mapped for this system. No
                // disk sync per statement: each written row is its own transaction. A folder of text
                // files, a workbook or an Access file made elsewhere is read into memory.
                string file = Get(given, "Data Source").Replace('\\', Path.DirectorySeparatorChar);
                if (Regex.IsMatch(properties, @"^\s*Text\b", RegexOptions.IgnoreCase))
                {
                    Db = Run(FileSource.Memory);
                    Read(() => FileSource.ReadText((SqliteConnection) Db, file, properties));
                    Written = () => FileSource.WriteText((SqliteConnection) Db, file, properties);
                    return;
                }
                if (Regex.IsMatch(properties, @"^\s*Excel\b", RegexOptions.IgnoreCase) || !FileSource.IsSqlite(file))
                {
                    ReadOnly = true;
                    Db = Run(FileSource.Memory);
                    Read(() =>
                    {
                        if (Regex.IsMatch(properties, @"^\s*Excel\b", RegexOptions.IgnoreCase))
                            FileSource.ReadExcel((SqliteConnection) Db, file, properties);
                        else
                            FileSource.ReadAccess((SqliteConnection) Db, file);
                    });
                    return;
                }
                db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, FailIfMissing = true, SyncMode = SynchronizationModes.Off }.ToString());
            }
            else if (provider.StartsWith("MSDASQL", StringComparison.OrdinalIgnoreCase))
            {
                // As the OLE DB provider for ODBC does: Extended Properties is the ODBC string, the
                // OLE DB keys map to their ODBC names and the keys it does not know go to the driver.
                var odbc = new DbConnectionStringBuilder(true) { ConnectionString = properties };
                foreach (string key in given.Keys)
                    if (!Regex.IsMatch(key, "^(provider|extended properties|data source|initial catalog|user id|password|persist security info|mode)$", RegexOptions.IgnoreCase))
                        Put(odbc, key, Get(given, key));
                Put(odbc, "DSN", Get(given, "Data Source"));
                Put(odbc, "DATABASE", Get(given, "Initial Catalog"));
                Put(odbc, "UID", string.IsNullOrEmpty(UserID) ? Get(given, "User ID") : UserID);
                Put(odbc, "PWD", string.IsNullOrEmpty(Password) ? Get(given, "Password") : Password);
                db = new OdbcConnection(odbc.ConnectionString);
            }
            else if (provider.Equals("welnoRenConnector", StringComparison.OrdinalIgnoreCase) && Regex.IsMatch(properties, @"Import Engine\s*=\s*XML\b", RegexOptions.IgnoreCase))
            {
                // The engine's own provider: the XML document that Data Source names, or with Data
                // Source=soap the answer of the SOAP call the string names, as a table.
                ReadOnly = true;
                Db = Run(FileSource.Memory);
                string user = string.IsNullOrEmpty(UserID) ? Get(given, "User ID") : UserID, password = string.IsNullOrEmpty(Password) ? Get(given, "Password") : Password;
                Read(() => FileSource.ReadXml((SqliteConnection) Db, Get(given, "Data Source").Equals("soap", StringComparison.OrdinalIgnoreCase)
                    ? SoapSource.Rows(Get(given, "Soap Url"), Get(given, "Soap Namespace"), Get(given, "Soap Method"), Get(given, "Soap Parameters"), user, password)
                    : FileSource.LoadXml(Get(given, "Data Source"), user, password).Root));
                return;
            }
            else if (provider.Equals("welnoRenConnector", StringComparison.OrdinalIgnoreCase))
                throw new COMException("The import engine is not installed: " + properties, E_FAIL);
            else
                throw new COMException("Provider cannot be found: " + provider, E_FAIL);
            Run(() => { db.Open(); return 0; });
            Db = db;
        }

        /// <summary>
        /// True for the sources that are read whole and can't be written (workbooks, Access files
        /// made elsewhere, XML documents).
        /// </summary>
        internal bool ReadOnly;

        /// <summary>
        /// Writes a source read into memory back where it came from, after a change.
        /// </summary>
        internal Action Written;

        // Reading a source into memory fails as opening it does.
        private void Read(Action read)
        {
            try
            {
                read();
            }
            catch (Exception e) when (!(e is COMException))
            {
                Db.Close();
                Db = null;
                throw new COMException(e.Message, E_FAIL);
            }
        }

        public void Execute(string CommandText, out object RecordsAffected, int Options)
        {
            DbCommand command = Db.CreateCommand();
            command.CommandText = Db is SqliteConnection ? FromJet(CommandText) : CommandText;
            if (ReadOnly)
                throw new COMException("Cannot update. Database or object is read-only.", E_FAIL);
            RecordsAffected = Run(command.ExecuteNonQuery);
            Written?.Invoke();
        }

        public void Close()
        {
            Db.Close();
            Db = null;
        }

        internal string Quote(string name) =>
            Db is OdbcConnection odbc ? new OdbcCommandBuilder().QuoteIdentifier(name, odbc) : "\"" + name.Replace("\"", "\"\"") + "\"";

        internal const int E_FAIL = unchecked((int) 0x80004005);

        internal static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (DbException e)
            {
                throw new COMException(e.Message, E_FAIL);
            }
        }

        private static string Get(DbConnectionStringBuilder b, string key) =>
            b.TryGetValue(key, out object value) ? value.ToString() : "";

        private static void Put(DbConnectionStringBuilder b, string key, string value)
        {
            if (value.Length > 0)
                b[key] = value;
        }

        private const string Name = @"(?:\[[^\]]*\]|`[^`]*`|""[^""]*""|\w+)";

        // Maps the Jet DDL that SQLite does not take (SQLite >= 3.35 drops columns itself).
        private static string FromJet(string sql)
        {
            const RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // Index names are per database in SQLite: DROP INDEX i ON t drops i.
            sql = Regex.Replace(sql, @"^\s*DROP\s+INDEX\s+(" + Name + @")\s+ON\s+" + Name + @"\s*;?\s*$", "DROP INDEX $1", options);
            if (!Regex.IsMatch(sql, @"^\s*(CREATE|ALTER)\s+TABLE\b", options))
                return sql;
            // Jet refuses a column with an empty name, which SQLite would make.
            if (Regex.IsMatch(sql, @"(?:[(,]|\bADD(?:\s+COLUMN)?)\s*\[\s*\]", options))
                throw new COMException("Syntax error in field definition.", E_FAIL);
            // A column typed AUTOINCREMENT (or COUNTER) becomes INTEGER: as the PRIMARY KEY, SQLite
            // numbers it itself. MEMO becomes TEXT, so that long text keeps text affinity.
            sql = Regex.Replace(sql, @"(?<=(?:[(,]|\bADD(?:\s+COLUMN)?)\s*" + Name + @"\s+)(AUTOINCREMENT|COUNTER|MEMO)\b",
                m => m.Value.ToUpperInvariant() == "MEMO" ? "TEXT" : "INTEGER", options);
            // SQLite cannot add a PRIMARY KEY column: it is added NOT NULL with a unique index named
            // like the column (as CONSTRAINT [c] PRIMARY KEY names it), so DROP INDEX c ON t drops it.
            return Regex.Replace(sql, @"^\s*ALTER\s+TABLE\s+(" + Name + @")\s+ADD\s+(?:COLUMN\s+)?(" + Name + @")(.*)\bPRIMARY\s+KEY\s*;?\s*$",
                "ALTER TABLE $1 ADD $2$3 NOT NULL; CREATE UNIQUE INDEX $2 ON $1 ($2)", options);
        }
    }

    public class Connection : _Connection
    {
    }

    public class ConnectionClass : Connection
    {
    }
}
