using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using ADODB;
using welnoRenClient;
using welnoRen.Resources;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents a record set of rows representing a complete database result set.
    /// </summary>
    public sealed class Recordset
    {
        /// <summary>
        /// True if this record set was created from a project list or blacklist, false if it was created from an ADODB connection.
        /// </summary>
        private readonly bool _fromProjectList;

        /// <summary>
        /// The mailing this record set belongs to.
        /// </summary>
        private readonly Mailing _mailing;

        /// <summary>
        /// The project list (or blacklist) this record set was created from.
        /// </summary>
        private readonly List _mailingList;

        /// <summary>
        /// Internal MilMailer list object.
        /// </summary>
        private IMilList _milList;

        /// <summary>
        /// The fields collection of this record set.
        /// </summary>
        private FieldCollection _fields;

        /// <summary>
        /// A collection of the "writable" fields of this record set, i.e. the subset of Fields collection, omitting the fields which cannot be written to.
        /// </summary>
        private FieldCollection _writableFields;

        /// <summary>
        /// Date-time of the last access to this record set (as a project, i.e. TO or BLACK) to its values. 
        /// </summary>
        internal DateTime _dtLastAccess;

        /// <summary>
        /// The original connection string used to create this record set.
        /// </summary>
        private readonly string _originalConnectionString;

        /// <summary>
        /// The SQL query used to create this record set.
        /// </summary>
        private readonly string _sqlQuery;

        /// <summary>
        /// The unique key derived from the project list or the source ADODB connection parameters in OriginalConnectionString and SqlQuery.
        /// </summary>
        private readonly string _key;

        /// <summary>
        /// Whether it's possible to add new items using this recordset.
        /// </summary>
        private bool _canAddNew;

        /// <summary>
        /// Whether it's possible to modify items using this recordset.
        /// </summary>
        private bool _canUpdate;

        /// <summary>
        /// Whether it's possible to delete items using this recordset.
        /// </summary>
        private bool _canDelete;

        /// <summary>
        /// Object representing a lock on Mailing's connection object.
        /// </summary>
        private object _lock;

        /// <summary>
        /// Creates an empty recordset, owned by the specified mailing.
        /// </summary>
        /// <param name="mailing">The owner of this recordset.</param>
        /// <exception cref="ArgumentNullException"><c>mailing</c> is a null reference</exception>
        private Recordset(Mailing mailing)
        {
            if (mailing == null)
                throw new ArgumentNullException("mailing");
            
            _lock = new object();
            _dtLastAccess = DateTime.Now;
            _mailing = mailing;
        }

        /// <summary>
        /// Initializes a new instance of the <c>Recordset</c> class, by retrieving records using the specified connection string and SQL query.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="sqlQuery">The SQL query.</param>
        /// <param name="mailing">Mailing member.</param>
        internal Recordset(string connectionString, string sqlQuery, Mailing mailing)
            : this(connectionString, sqlQuery, mailing, false) { }

        /// <summary>
        /// Initializes a new instance of the <c>Recordset</c> class, by retrieving records using the specified connection string and SQL query.
        /// </summary>
        /// <param name="connectionString">The original connection string (without authorization parameters).</param>
        /// <param name="sqlQuery">The SQL query.</param>
        /// <param name="mailing">Mailing member.</param>
        /// <param name="forceRefresh">Whether to force a refresh of the data by re-executing the query or to use previously cached data.</param>
        internal Recordset(string connectionString, string sqlQuery, Mailing mailing, bool forceRefresh)
            : this(mailing)
        {
            _originalConnectionString = connectionString;
            _sqlQuery = sqlQuery;
            _fromProjectList = false;

            // Every call into the list object is serialized on this instance's private lock, since
            // the same list object is shared by all members that read or move the cursor.
            lock (_lock)
                _milList = GetMilList(ConnectionString, sqlQuery, forceRefresh);

            // The key is built from the full connection string, so two record sets over the same
            // source and query get the same key even if their stored original strings differ only
            // in letter case.
            _key = GetKey(ConnectionString, sqlQuery, "ado");

            PostConstructor();
        }


        /// <summary>
        /// Initializes a new instance of the <c>Recordset</c> class, using information from the specified mailing list.
        /// </summary>
        /// <param name="mailingList">The mailing list.</param>
        /// <param name="mailing">Mailing member.</param>
        internal Recordset(welnoRen.Model.List mailingList, Mailing mailing)
            : this (mailingList, mailing, false) { }


        /// <summary>
        /// Initializes a new instance of the <c>Recordset</c> class, using information from the specified mailing list.
        /// </summary>
        /// <param name="mailingList">The mailing list.</param>
        /// <param name="mailing">Mailing member.</param>
        /// <param name="forceRefresh">Whether to force a refresh of the data by re-executing the query or to use previously cached data.</param>
        internal Recordset(welnoRen.Model.List mailingList, Mailing mailing, bool forceRefresh)
            : this(mailing)
        {
            if (mailingList == null)
                throw new ArgumentNullException("mailingList");

            _mailingList = mailingList;
            _fromProjectList = true;

            lock (_lock)
                _milList = GetMilList(mailingList, forceRefresh);

            // The key uses the "receivers" or "blacklists" prefix, while the ADODB constructor
            // uses "ado", so a project list and an ADODB query over the same source never share a
            // key.
            _key = GetKey(mailingList, mailing);
            _originalConnectionString = mailingList.ConnectionString;
            _sqlQuery = mailingList.SqlQuery;

            PostConstructor();
        }

        /// <summary>
        /// Performs some initialization operations after the constructor was called.
        /// </summary>
        private void PostConstructor()
        {
            // If the list object throws a COM error while its capabilities are read, the flags
            // that were not yet read stay false, which turns off adding, updating or deleting
            // through this record set.
            try
            {
                lock (_lock)
                {
                    _canAddNew = _milList.CanAddNew;
                    _canUpdate = _milList.CanUpdate;
                    _canDelete = _milList.CanDelete;
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
        }

        /// <summary>
        /// Gets a value representing the connection string of the datasource of this record set.
        /// </summary>
        /// <value>The connection string.</value>
        public string ConnectionString
        {
            // This is rebuilt from the original string and the mailing on every read, so the full
            // string is never kept in a field.
            get { return Common.GetFullConnectionString(_originalConnectionString, _mailing); }
        }

        /// <summary>
        /// Gets a value representing the unique key corresponding to the project list (TO/BLACK) or ADODB connection string and SQL query.
        /// </summary>
        public string Key
        {
            get { return _key; }
        }

        /// <summary>
        /// Gets a value representing the original connection string, i.e. the connection string without the embedded authorization parameters.
        /// </summary>
        /// <value><c>ConnectionString</c> available on the private member <c>_originalConnectionString</c>.</value>
        public string OriginalConnectionString
        {
            get { return _originalConnectionString; }
        }


        /// <summary>
        /// Gets a value representing the query used to create this record set.
        /// </summary>
        /// <value><c>SqlQuery</c> available on the private member <c>_sqlQuery</c>.</value>
        public string SqlQuery
        {
            get { return _sqlQuery; }
        }

        /// <summary>
        /// Gets a value representing the Date-time of the last access to this record set (as a project, i.e. TO or BLACK) to its values.
        /// </summary>
        /// <value>The date-time.</value>
        public DateTime LastAccess
        {
            get { return _dtLastAccess;  }
            set { _dtLastAccess = value; }
        }

        /// <summary>
        /// Gets the fields collection of this record set.
        /// </summary>
        /// <value>The fields.</value>
        public FieldCollection Fields
        {
            get
            {
                lock (_lock)
                {
                    if (_fields == null)
                        _fields = GetFields(false);

                    return _fields;
                }
            }
        }

        /// <summary>
        /// Gets a collection of the "writable" fields of this record set, i.e. the subset of Fields collection, omitting the fields which cannot be written to.
        /// </summary>
        /// <value>The writable fields.</value>
        public FieldCollection WritableFields
        {
            get
            {
                lock (_lock)
                {
                    if (_writableFields == null)
                        _writableFields = GetFields(true);

                    return _writableFields;
                }
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the current position in the collection is the beginning (BOF) of the collection.
        /// </summary>
        /// <value><c>true</c> if the current position is the beginning of the collection; otherwise, <c>false</c>.</value>
        public bool Bof
        {
            get
            {
                lock (_lock)
                    return _milList.BOF;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the current position in the collection is the end (EOF) of the collection.
        /// </summary>
        /// <value><c>true</c> if the current position is the end of the collection; otherwise, <c>false</c>.</value>
        public bool Eof
        {
            get
            {
                lock (_lock)
                    return _milList.EOF;
            }
        }

        /// <summary>
        /// Gets the count of records in this collection. If the count of records is not available (as with ADODB view collections), -1 is returned.
        /// </summary>
        /// <value>The count of records, or -1 if it cannot be determined.</value>
        public int Count
        {
            get
            {
                lock (_lock)
                    return _milList.Count;
            }
        }

        /// <summary>
        /// Gets or sets the one-based position of the current row.
        /// </summary>
        /// <value>The position of the current row.</value>
        public int Position
        {
            get
            {
                lock (_lock)
                    return _milList.position;
            }
            set
            {
                lock (_lock)
                    _milList.position = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a new record may be created using this record set.
        /// </summary>
        /// <value><c>true</c> if this new records may be created; otherwise, <c>false</c>.</value>
        public bool CanAddNew
        {
            get { return _canAddNew; }
        }

        /// <summary>
        /// Gets a value indicating whether existing records may be updated with this record set.
        /// </summary>
        /// <value><c>true</c> if this record may be updated; otherwise, <c>false</c>.</value>
        public bool CanUpdate
        {
            get { return _canUpdate; }
        }

        /// <summary>
        /// Gets a value indicating whether existing records may be deleted with this record set.
        /// </summary>
        /// <value><c>true</c> if this record may be deleted; otherwise, <c>false</c>.</value>
        public bool CanDelete
        {
            get { return _canDelete; }
        }

        /// <summary>
        /// Refreshes <c>_milList</c> member.
        /// </summary>
        /// <returns>A new instance of <c>IMilList</c> interface for the underlying connection string and query, or, if the recordset is currently project-based, from the corresponding project list.</returns>
        private IMilList RefreshMilList()
        {
            if (!_fromProjectList)
                return GetMilList(ConnectionString, _sqlQuery, false);
                
            return GetMilList(_mailingList, false);
        }

        /// <summary>
        /// Gets an appropriate instance of <see cref="IMilList"/> for the specified project list.
        /// </summary>
        /// <param name="projectList">The project list.</param>
        /// <param name="forceRefresh">Whether to force a refresh of the data by re-executing the query or to use previously cached data.</param>
        /// <returns>An <see cref="IMilList"/> object.</returns>
        private IMilList GetMilList(List projectList, bool forceRefresh)
        {
            try
            {
                // A ReceiversList is opened as the TO list of the project; any other list type is
                // opened as the BLACK list.
                return _mailing.MilProject.GetListEx(projectList is ReceiversList ? MIL_LIST_TYPE.MIL_LIST_TYPE_TO : MIL_LIST_TYPE.MIL_LIST_TYPE_BLACK, projectList.Name, forceRefresh);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // When this COM error code comes back from the project, the list is opened again
                // straight from the project list's connection string and query; any other COM
                // error propagates unchanged.
                if (e.ErrorCode == -1058404315)
                    return GetMilList(Common.GetFullConnectionString(projectList.ConnectionString, _mailing), projectList.SqlQuery, forceRefresh);

                throw;
            }
        }

        /// <summary>
        /// Gets an instance of <see cref="IMilList"/> for the specified connection string and SQL query.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="sqlQuery">The SQL query.</param>
        /// <param name="forceRefresh">Whether to force a refresh of the data by re-executing the query or to use previously cached data.</param>
        /// <returns>An <see cref="IMilList"/> object.</returns>
        private IMilList GetMilList(string connectionString, string sqlQuery, bool forceRefresh)
        {
            return _mailing.MilProject.CreateAdoListEx(connectionString, sqlQuery, forceRefresh);
        }

        /// <summary>
        /// Gets the unique key corresponding to the specified project list of the specified mailing.
        /// </summary>
        /// <param name="mailingList">The project list.</param>
        /// <param name="mailing">The mailing.</param>
        /// <returns>The key, or null if either argument is a null reference.</returns>
        public static string GetKey(List mailingList, Mailing mailing)
        {
            if (mailingList == null)
                return null;

            if (mailing == null)
                return null;

            return GetKey(Common.GetFullConnectionString(mailingList.ConnectionString, mailing), mailingList.SqlQuery, mailingList is ReceiversList ? "receivers" : "blacklists");
        }

        /// <summary>
        /// Gets the unique key corresponding to the specified connection string and SQL query.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="sqlQuery">The SQL query.</param>
        /// <param name="prefix">The key prefix.</param>
        /// <returns>The key, or null if the connection string is a null reference.</returns>
        public static string GetKey(string connectionString, string sqlQuery, string prefix)
        {
            if (connectionString == null)
                return null;

            // A null query is treated as empty, so a missing query still yields a key; only a null
            // connection string yields null.
            if (sqlQuery == null)
                sqlQuery = string.Empty;

            // Connection string and query are lower-cased, so keys that differ only in letter case
            // are treated as equal. For example, prefix "ado", connection "DSN=X" and query
            // "SELECT A" give "ado-dsn=x-select a".
            return string.Format("{0}-{1}-{2}", prefix, connectionString.ToLower(), sqlQuery.ToLower());
        }

        /// <summary>
        /// Moves to the previous record, unless the current position is the beginning of the collection.
        /// </summary>
        public void MovePrevious()
        {
            lock (_lock)
            {
                if (!_milList.BOF)
                    _milList.Move(-1);
            }
        }

        /// <summary>
        /// Moves to the next record, unless the current position is the end of the collection.
        /// </summary>
        public void MoveNext()
        {
            lock (_lock)
            {
                if (!_milList.EOF)
                    _milList.Move(1);
            }
        }

        /// <summary>
        /// Moves to the first record.
        /// </summary>
        public void MoveFirst()
        {
            lock (_lock)
            {
                // When the list is empty, i.e. at both BOF and EOF, the position is left as it is.
                if (!_milList.BOF || !_milList.EOF)
                    _milList.position = 1;
            }
        }

        /// <summary>
        /// Moves to the last record.
        /// </summary>
        public void MoveLast()
        {
            lock (_lock)
            {
                // A count of -1 means the list cannot report its size, so the last row is reached
                // by walking forward to EOF and then stepping back one row.
                int count = _milList.Count;
                if (count != -1)
                {
                    _milList.position = count;
                    return;
                }

                // When the cursor already sits at EOF, it is reset to the first row so the walk
                // starts from a known row.
                if (_milList.EOF)
                    _milList.position = 1;

                while (!_milList.EOF)
                    _milList.Move(1);

                // After the walk the cursor is past the end, so one step back lands on the last
                // record.
                _milList.Move(-1);
            }
        }

        /// <summary>
        /// Gets a column factory for the specified list.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns>A new <see cref="ColumnFactory"/>.</returns>
        public ColumnFactory GetColumnFactory(List list)
        {
            return new ColumnFactory(list, _mailing);
        }

        /// <summary>
        /// Closes this record set and releases the underlying list object.
        /// </summary>
        public void Close()
        {
            lock (_lock)
            {
                if (_milList == null)
                    return;

                // Close errors and release errors are both swallowed, so the field is always
                // cleared and a second Close returns at once.
                try
                {
                    _milList.Close();
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                }
                finally
                {
                    try
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(_milList)) System.Runtime.InteropServices.Marshal.ReleaseComObject(_milList);
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                    }
                    _milList = null;
                }
            }
        }

        /// <summary>
        /// Exports the records of this record set to a new temporary database file.
        /// </summary>
        /// <param name="list">The list being exported.</param>
        /// <returns>The path of the created database file.</returns>
        public string ExportTo(List list)
        {
            // The temp file is overwritten with the empty database template from the resources, so
            // the export writes into a database that already exists and is valid.
            string fileName = System.IO.Path.GetTempFileName();

            using (System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
            {
                byte[] emptyDatabase = res.EmptyDatabase;
                stream.Write(emptyDatabase, 0, emptyDatabase.Length);
                stream.Close();
            }

            string connectionString = string.Format("Provider=Microsoft.JET.OLEDB.4.0;Data source={0};Mode=Share Deny None;", fileName);
            // Spaces are replaced with underscores so the localized table name can be used as a
            // single identifier in the export.
            string tableName = Resource.GetString("ListExportedTableName").Replace(' ', '_');
            // This call is made without taking the lock, unlike the other calls into the list
            // object.
            _milList.ExportTo(connectionString, tableName);

            return fileName;
        }

        /// <summary>
        /// Deletes all records, if deletion is allowed.
        /// </summary>
        public void DeleteAll()
        {
            lock (_lock)
            {
                if (CanDelete)
                    _milList.DeleteAll();
            }
        }

        /// <summary>
        /// Saves the changes of the current record, if updates are allowed, and refreshes the record set.
        /// </summary>
        public void Update()
        {
            lock (_lock)
            {
                if (CanUpdate)
                {
                    _milList.Update();
                    // The whole list is reloaded after the update, which leaves the cursor on the
                    // first record rather than on the updated one.
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Saves the changes of the current record without any check or refresh.
        /// </summary>
        public void RawUpdate()
        {
            lock (_lock)
                _milList.Update();
        }

        /// <summary>
        /// Deletes the current record, if deletion is allowed.
        /// </summary>
        public void Delete()
        {
            lock (_lock)
            {
                if (CanDelete)
                    _milList.Delete();
            }
        }

        /// <summary>
        /// Cancels the pending changes of the current record.
        /// </summary>
        public void CancelUpdate()
        {
            lock (_lock)
                _milList.CancelUpdate();
        }

        /// <summary>
        /// Creates a new record.
        /// </summary>
        public void AddNew()
        {
            lock (_lock)
                _milList.AddNew();
        }

        /// <summary>
        /// Closes and reloads the underlying list, moving to the first record.
        /// </summary>
        public void Refresh()
        {
            lock (_lock)
            {
                // Close releases the old list object and clears the field before RefreshMilList
                // builds a new one. Both steps run inside this lock, and the lock can be taken
                // again because the same thread already holds it.
                Close();
                _fields = null;
                _writableFields = null;
                _milList = RefreshMilList();

                if (!_milList.BOF)
                    _milList.position = 1;
            }
        }

        /// <summary>
        /// Gets a table of the writable columns holding one new row filled with the default values.
        /// </summary>
        /// <returns>The table.</returns>
        public DataTable GetNewRow()
        {
            // A range of 0 to 0 makes start 1 and end 0, so the loop never runs and only the
            // columns are returned.
            DataTable table = GetRecords(0, 0, true);
            DataRow row = table.NewRow();

            // Every value is copied from its column's DefaultValue, and a DataColumn built from
            // only a name and a type defaults to DBNull.
            for (int i = 0; i < row.ItemArray.Length; i++)
                row[i] = table.Columns[i].DefaultValue;

            table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// Sorts the records by the specified column.
        /// </summary>
        /// <param name="sortColumn">The column to sort by.</param>
        /// <param name="sortAsc">Whether to sort ascending.</param>
        public void Sort(string sortColumn, bool sortAsc)
        {
            lock (_lock)
            {
                // Sorting is skipped for 0 or 1 rows. It is also skipped when Count is -1, which
                // happens for lists that cannot report their size.
                if (_milList.Count > 1)
                    _milList.Sort(sortColumn, sortAsc);
            }
        }

        /// <summary>
        /// Gets the record at the specified position.
        /// </summary>
        /// <param name="position">The one-based position.</param>
        /// <returns>The row, or null if not available.</returns>
        public DataRow GetRecord(int position)
        {
            return GetRecord(position, false);
        }

        /// <summary>
        /// Gets the record at the specified position.
        /// </summary>
        /// <param name="position">The one-based position.</param>
        /// <param name="returnWritableColumnsOnly">Whether to return the writable columns only.</param>
        /// <returns>The row, or null if not available.</returns>
        public DataRow GetRecord(int position, bool returnWritableColumnsOnly)
        {
            DataTable table = GetRecords(position, position, returnWritableColumnsOnly);
            if (table.Rows.Count != 0)
                return table.Rows[0];

            return null;
        }

        /// <summary>
        /// Gets all records.
        /// </summary>
        /// <returns>A table holding the records.</returns>
        public DataTable GetRecords()
        {
            // GetRecords clamps the range to the list's Count, so when Count is -1 the end becomes
            // 0 and the table comes back empty.
            return GetRecords(0, Count, false);
        }

        /// <summary>
        /// Gets the records in the specified range of positions.
        /// </summary>
        /// <param name="first">The first one-based position.</param>
        /// <param name="last">The last one-based position.</param>
        /// <returns>A table holding the records.</returns>
        public DataTable GetRecords(int first, int last)
        {
            return GetRecords(first, last, false);
        }

        /// <summary>
        /// Gets the records in the specified range of positions.
        /// </summary>
        /// <param name="first">The first one-based position.</param>
        /// <param name="last">The last one-based position.</param>
        /// <param name="returnWritableColumnsOnly">Whether to return the writable columns only.</param>
        /// <returns>A table holding the records.</returns>
        public DataTable GetRecords(int first, int last, bool returnWritableColumnsOnly)
        {
            lock (_lock)
            {
                DataTable table = GetEmptyDataTable(returnWritableColumnsOnly);
                FieldCollection fields = returnWritableColumnsOnly ? WritableFields : Fields;
                int fieldCount = fields.Count;
                int recordCount = _milList.Count;
                // The range is clamped to the list. For example, first=0, last=50 on 20 rows gives
                // 1..20. With 0 rows, start is 1 and end is 0, so no rows are read.
                int start = Math.Max(1, Math.Min(first, recordCount));
                int end = Math.Max(0, Math.Min(last, recordCount));

                lock (this)
                {
                    for (int position = start; position <= end; position++)
                    {
                        try
                        {
                            // Reading rows moves the shared cursor, so after this call the current
                            // position is the last row read, not where the caller left it.
                            Position = position;
                            DataRow row = table.NewRow();

                            for (int i = 0; i < fieldCount; i++)
                            {
                                object value = fields[i].Value;
                                // A null or DBNull value is not assigned, which leaves the cell at
                                // DBNull.
                                if (value != null && value != DBNull.Value)
                                    row[i] = value;
                            }

                            table.Rows.Add(row);
                        }
                        catch (System.Runtime.InteropServices.COMException)
                        {
                        }
                    }
                }

                return table;
            }
        }

        /// <summary>
        /// Gets an empty table with the columns of this record set.
        /// </summary>
        /// <returns>The table.</returns>
        public DataTable GetEmptyDataTable()
        {
            return GetEmptyDataTable(false);
        }

        /// <summary>
        /// Gets an empty table with the columns of this record set.
        /// </summary>
        /// <param name="returnWritableColumnsOnly">Whether to include the writable columns only.</param>
        /// <returns>The table.</returns>
        public DataTable GetEmptyDataTable(bool returnWritableColumnsOnly)
        {
            lock (_lock)
            {
                DataTable table = new DataTable();

                foreach (Field field in returnWritableColumnsOnly ? WritableFields : Fields)
                {
                    // The column names and types come from the fields in list order, and
                    // GetRecords relies on that order to fill the cells by index.
                    DataColumn column = new DataColumn(field.Name, field.Type.ClrType);
                    table.Columns.Add(column);
                }

                return table;
            }
        }

        /// <summary>
        /// Reads the fields of the underlying list.
        /// </summary>
        /// <param name="returnWritableColumnsOnly">Whether to omit the read-only fields.</param>
        /// <returns>The fields collection.</returns>
        private FieldCollection GetFields(bool returnWritableColumnsOnly)
        {
            FieldCollection result = new FieldCollection();

            using (DispObject fields = new DispObject(_milList.Fields))
            {
                // Field items are read by a zero-based index through late-bound dispatch calls.
                int count = (int)fields.GetProperty("Count", new object[0]);
                for (int i = 0; i < count; i++)
                {
                    Field field = new Field(new DispObject(fields.GetProperty("Item", new object[] { i })));
                    if (!returnWritableColumnsOnly || !field.ReadOnly)
                        result.Add(field);
                }
            }

            return result;
        }
    }
}
