// Stand-in for COM ADO (ADODB) recordsets, over ADO.NET: a static client-side cursor. Open reads the
// query's rows; AddNew, a Field.Value assignment, Update and Delete write the current row back to the
// query's single base table (found by its key columns, or by all its values when it has none).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace ADODB
{
    public class Recordset
    {
        private _Connection _connection;
        private List<object[]> _rows;
        private int _position;
        private object[] _edit;
        private bool[] _changed;
        private bool _adding;
        private string _table;
        private string[] _columns;
        private bool[] _keys;
        private int _rowid;
        private string _sort;

        public Fields Fields { get; private set; }

        public int State => (int) (_rows == null ? ObjectStateEnum.adStateClosed : ObjectStateEnum.adStateOpen);

        public bool BOF => _position < 0 || _rows.Count == 0;

        public bool EOF => _position >= _rows.Count;

        public int RecordCount => _rows.Count;

        // 1-based, as in ADO; -2 (adPosBOF) or -3 (adPosEOF) off the rows.
        public int AbsolutePosition
        {
            get => BOF ? -2 : EOF ? -3 : _position + 1;
            set
            {
                Commit();
                if (value < 1 || value > _rows.Count)
                    throw new COMException("Record position out of range.", _Connection.E_FAIL);
                _position = value - 1;
            }
        }

        // "Column [ASC|DESC], ..."; the cursor moves to the first row.
        public string Sort
        {
            get => _sort;
            set
            {
                Commit();
                _sort = value;
                IOrderedEnumerable<object[]> sorted = null;
                foreach (Match m in Regex.Matches(value ?? "", @"(?<c>\[[^\]]+\]|[^\s,]+)(?:\s+(?<d>ASC|DESC))?", RegexOptions.IgnoreCase))
                {
                    int i = Fields.IndexOf(m.Groups["c"].Value.Trim('[', ']'));
                    Func<object[], object> key = row => row[i] is DBNull ? null : row[i];
                    bool descending = m.Groups["d"].Value.ToUpperInvariant() == "DESC";
                    sorted = sorted == null
                        ? (descending ? _rows.OrderByDescending(key) : _rows.OrderBy(key))
                        : (descending ? sorted.ThenByDescending(key) : sorted.ThenBy(key));
                }
                if (sorted != null)
                    _rows = sorted.ToList();
                _position = 0;
            }
        }

        /// <summary>
        /// CursorType and Options go unused, and Source is run only as SQL text. Unlike ADO, which
        /// gives RecordCount -1 on a forward-only cursor, this stub always counts the rows it read.
        /// </summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            _connection = (_Connection) ActiveConnection;
            DbCommand command = _connection.Db.CreateCommand();
            command.CommandText = (string) Source;
            var rows = new List<object[]>();
            var fields = new List<Field>();
            var tables = new HashSet<string>();
            _Connection.Run(() =>
            {
                // SQLite reports the keys a query selects without KeyInfo, and with it adds hidden key
                // columns whose values it leaves empty.
                using (DbDataReader reader = command.ExecuteReader(_connection.Db is SqliteConnection ? CommandBehavior.Default : CommandBehavior.KeyInfo))
                {
                    DataTable schema = reader.GetSchemaTable();
                    _columns = new string[reader.FieldCount];
                    _keys = new bool[reader.FieldCount];
                    _rowid = -1;
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        DataRow column = schema.Rows[i];
                        string type = reader.GetDataTypeName(i).Split('(', ' ')[0];
                        fields.Add(new Field(this, i, reader.GetName(i), Field.TypeOf(type, column["DataType"] as Type), column["ColumnSize"] as int? ?? 0));
                        string table = column["BaseTableName"] as string, owner = column["BaseSchemaName"] as string;
                        string name = column["BaseColumnName"] as string;
                        tables.Add(string.IsNullOrEmpty(table) || string.IsNullOrEmpty(name) ? null
                            : (string.IsNullOrEmpty(owner) ? "" : _connection.Quote(owner) + ".") + _connection.Quote(table));
                        _columns[i] = string.IsNullOrEmpty(name) ? null : _connection.Quote(name);
                        _keys[i] = column["IsKey"] as bool? == true;
                        // The only key, typed INTEGER, of a SQLite table is its row number.
                        if (_keys[i])
                            _rowid = _connection.Db is SqliteConnection && _rowid == -1 && type.ToUpperInvariant() == "INTEGER" ? i : -2;
                    }
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(values);
                    }
                }
                return 0;
            });
            if (!_keys.Contains(true))
                _keys = _keys.Select(k => true).ToArray();
            // Rows can be written back only when every column comes from the same base table.
            _table = tables.Count == 1 && LockType != LockTypeEnum.adLockReadOnly && !_connection.ReadOnly ? tables.Single() : null;
            _rows = rows;
            Fields = new Fields(fields);
            _position = 0;
            _sort = null;
        }

        /// <summary>
        /// The option asked for is ignored: every option is reported as supported whenever rows can
        /// be written back, where ADO answers for each option separately.
        /// </summary>
        public bool Supports(CursorOptionEnum CursorOptions) => _table != null;

        public void MoveFirst()
        {
            Commit();
            _position = 0;
        }

        public void MoveNext()
        {
            Commit();
            // At EOF the cursor stays where it is. ADO instead raises an error when MoveNext is
            // called with EOF already True.
            _position = Math.Min(_position + 1, _rows.Count);
        }

        public void AddNew(object FieldList, object Values)
        {
            Commit();
            Writable();
            _rows.Add(Enumerable.Repeat<object>(DBNull.Value, Fields.Count).ToArray());
            _position = _rows.Count - 1;
            _adding = true;
            Edit();
            Assign(FieldList, Values);
        }

        public void Update(object Fields, object Values)
        {
            Assign(Fields, Values);
            Commit();
        }

        public void CancelUpdate()
        {
            // After an AddNew is cancelled, the cursor lands on the row before the added one,
            // which is the former last row. ADO instead returns to the row that was current before
            // AddNew.
            if (_adding)
                _rows.RemoveAt(_position--);
            _edit = null;
            _adding = false;
        }

        // After Delete the cursor stands before the next row, so MoveNext reaches it.
        public void Delete()
        {
            Writable();
            _edit = null;
            var values = new List<object>();
            Execute("DELETE FROM " + _table + " WHERE " + Where(Current, values), values);
            _rows.RemoveAt(_position--);
        }

        public void Close()
        {
            // A pending edit is dropped here without an error. ADO raises an error when Close is
            // called during an edit and needs Update or CancelUpdate first.
            _rows = null;
            _edit = null;
            _adding = false;
        }

        internal bool IsRowId(int i) => i == _rowid;

        internal object Get(int i) => (_edit ?? Current)[i];

        internal void Set(int i, object value)
        {
            if (_edit == null)
                Edit();
            _edit[i] = value ?? DBNull.Value;
            _changed[i] = true;
        }

        private object[] Current
        {
            get
            {
                if (BOF || EOF)
                    throw new COMException("Either BOF or EOF is True, or the current record has been deleted.", _Connection.E_FAIL);
                return _rows[_position];
            }
        }

        private void Writable()
        {
            if (_table == null)
                throw new COMException("Current Recordset does not support updating.", _Connection.E_FAIL);
        }

        private void Edit()
        {
            Writable();
            _edit = (object[]) Current.Clone();
            _changed = new bool[_edit.Length];
        }

        private void Assign(object names, object values)
        {
            if (names is Array list)
                for (int i = 0; i < list.Length; i++)
                    Fields[list.GetValue(i)].Value = ((Array) values).GetValue(i);
            else if (names is string || names is int)
                Fields[names].Value = values;
        }

        // Writes the edited row: INSERT after AddNew, else UPDATE of the changed columns.
        private void Commit()
        {
            if (_edit == null)
                return;
            var values = new List<object>();
            var changed = new List<string>();
            for (int i = 0; i < _edit.Length; i++)
                if (_changed[i])
                {
                    changed.Add(_columns[i]);
                    values.Add(_edit[i]);
                }
            if (_adding)
            {
                Execute(changed.Count == 0 ? "INSERT INTO " + _table + " DEFAULT VALUES"
                    : "INSERT INTO " + _table + " (" + string.Join(", ", changed) + ") VALUES (" + string.Join(", ", changed.Select(c => "?")) + ")", values);
                // SQLite numbers an INTEGER PRIMARY KEY left empty; the new row takes its number.
                if (_rowid >= 0 && _edit[_rowid] is DBNull)
                {
                    DbCommand command = _connection.Db.CreateCommand();
                    command.CommandText = "SELECT last_insert_rowid()";
                    _edit[_rowid] = command.ExecuteScalar();
                }
            }
            else if (changed.Count > 0)
                Execute("UPDATE " + _table + " SET " + string.Join(", ", changed.Select(c => c + " = ?")) + " WHERE " + Where(Current, values), values);
            _rows[_position] = _edit;
            _edit = null;
            _adding = false;
        }

        private string Where(object[] row, List<object> values)
        {
            var terms = new List<string>();
            for (int i = 0; i < row.Length; i++)
                if (_keys[i])
                {
                    if (row[i] is DBNull)
                        terms.Add(_columns[i] + " IS NULL");
                    else
                    {
                        terms.Add(_columns[i] + " = ?");
                        values.Add(row[i]);
                    }
                }
            return string.Join(" AND ", terms);
        }

        private void Execute(string sql, List<object> values)
        {
            DbCommand command = _connection.Db.CreateCommand();
            command.CommandText = sql;
            foreach (object value in values)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.Value = value;
                command.Parameters.Add(parameter);
            }
            if (_Connection.Run(command.ExecuteNonQuery) == 0)
                throw new COMException("Row cannot be located for updating. Some values may have been changed since it was last read.", _Connection.E_FAIL);
            _connection.Written?.Invoke();
        }
    }

    public class RecordsetClass : Recordset
    {
    }
}
