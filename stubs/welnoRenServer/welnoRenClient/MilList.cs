// Stand-in for the welnoRen mail engine: its cursor over a list's records, an ADODB recordset of
// the list's query kept open on the data source; changes are written there by the recordset. The
// cursor of a list of a project holds only the records that the list's filtering selects, as the
// project file holds it now.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ADODB;
using welnoRenSrv;

namespace welnoRenClient
{
    internal sealed class MilList : IMilList
    {
        private readonly string _connectString;
        private readonly string _sqlQuery;
        private Connection _connection;
        private Recordset _records;
        private int _position = 1;
        private bool _adding;
        private readonly Func<string> _filtering;
        private string _filter;
        private List<int> _selected;

        internal MilList(string connectString, string sqlQuery)
            : this(connectString, sqlQuery, null)
        {
        }

        /// <param name="filtering">The list's Filtering element as the project holds it now (its XML).</param>
        internal MilList(string connectString, string sqlQuery, Func<string> filtering)
        {
            _connectString = connectString;
            _sqlQuery = sqlQuery;
            _filtering = filtering;
        }

        /// <summary>
        /// The recordset, running the query again when the cursor was closed.
        /// </summary>
        private Recordset Opened
        {
            get
            {
                // Run again when the project's filtering of the list has changed since.
                if (_records != null && _filtering != null && !_adding && _filtering() != _filter)
                    Close();
                if (_records == null)
                {
                    _connection = new ConnectionClass();
                    _connection.Open(_connectString, null, null, 0);
                    _records = new RecordsetClass();
                    _records.Open(_sqlQuery, _connection, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, 0);
                    _position = 1;
                    _adding = false;
                    Select();
                }
                return _records;
            }
        }

        /// <summary>
        /// The records that the filtering selects (&lt;Filtering enabled operator&gt; holding
        /// &lt;Field name type relation value/&gt;), all when it is not enabled or has no filter.
        /// </summary>
        private void Select()
        {
            _filter = _filtering == null ? null : _filtering();
            XElement filtering = string.IsNullOrEmpty(_filter) ? null : XElement.Parse(_filter);
            _selected = null;
            if (filtering == null || (string) filtering.Attribute("enabled") != "yes" || !filtering.Elements("Field").Any())
                return;
            _selected = new List<int>();
            for (int row = 1; row <= _records.RecordCount; row++)
            {
                _records.AbsolutePosition = row;
                Dictionary<string, object> record = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (Field value in _records.Fields)
                    record[value.Name] = value.Value is DBNull ? null : value.Value;
                Func<XElement, bool> met = field =>
                {
                    record.TryGetValue((string) field.Attribute("name") ?? string.Empty, out object value);
                    string relation = (string) field.Attribute("relation");
                    if (relation == "IsAnniversary")
                        return value is DateTime && ((DateTime) value).Month == DateTime.Today.Month && ((DateTime) value).Day == DateTime.Today.Day;
                    return Renderer.Meets(value, relation, System.Text.RegularExpressions.Regex.Replace((string) field.Attribute("value") ?? string.Empty, "^constant:", string.Empty));
                };
                if ((string) filtering.Attribute("operator") == "and" ? filtering.Elements("Field").All(met) : filtering.Elements("Field").Any(met))
                    _selected.Add(row);
            }
        }

        /// <summary>
        /// The position in the recordset of a position of this cursor.
        /// </summary>
        private int Row(int position)
        {
            return _selected == null ? position : _selected[position - 1];
        }

        /// <summary>
        /// The recordset, standing on the current record (or on the one being added).
        /// </summary>
        internal Recordset Records
        {
            get
            {
                if (!_adding && !BOF && !EOF && Opened.AbsolutePosition != Row(_position))
                    _records.AbsolutePosition = Row(_position);
                return Opened;
            }
        }

        /// <summary>
        /// The current record by field name, null for an empty value.
        /// </summary>
        internal IDictionary<string, object> Record
        {
            get
            {
                Dictionary<string, object> record = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (Field value in Records.Fields)
                    record[value.Name] = value.Value is DBNull ? null : value.Value;
                return record;
            }
        }

        public bool CanAddNew => Opened.Supports(CursorOptionEnum.adAddNew);
        public bool CanUpdate => Opened.Supports(CursorOptionEnum.adUpdate);
        public bool CanDelete => Opened.Supports(CursorOptionEnum.adDelete);
        public bool BOF => Count == 0 || _position < 1;
        public bool EOF => Count == 0 || _position > Count;
        public int Count
        {
            get
            {
                int all = Opened.RecordCount;
                return _selected == null ? all : _selected.Count;
            }
        }

        public int position
        {
            get { return _position; }
            set { _position = Math.Max(0, Math.Min(value, Count + 1)); }
        }

        public object Fields => new MilFields(this);

        public void Move(int offset)
        {
            position = _position + offset;
        }

        public void AddNew()
        {
            Opened.AddNew(Type.Missing, Type.Missing);
            _adding = true;
        }

        public void Update()
        {
            Opened.Update(Type.Missing, Type.Missing);
            if (_adding && _selected != null)
                _selected.Add(_records.RecordCount);
            if (_adding)
                _position = Count;
            _adding = false;
        }

        public void CancelUpdate()
        {
            Opened.CancelUpdate();
            _adding = false;
        }

        public void Delete()
        {
            Records.Delete();
            if (_selected == null)
                return;
            int row = _selected[_position - 1];
            _selected.RemoveAt(_position - 1);
            for (int i = 0; i < _selected.Count; i++)
                if (_selected[i] > row)
                    _selected[i]--;
        }

        public void DeleteAll()
        {
            if (_selected == null)
                for (Opened.MoveFirst(); !_records.EOF; _records.MoveNext())
                    _records.Delete();
            for (int i = Count - 1; _selected != null && i >= 0; i--)
            {
                _records.AbsolutePosition = _selected[i];
                _records.Delete();
                _selected.RemoveAt(i);
            }
        }

        public void Sort(string column, bool ascending)
        {
            Opened.Sort = "[" + column + "]" + (ascending ? " ASC" : " DESC");
            _position = 1;
            if (_selected != null)
                Select();
        }

        public void Close()
        {
            if (_records == null)
                return;
            _records.Close();
            _connection.Close();
            _records = null;
        }

        /// <summary>
        /// Writes the records into a new table of another data source.
        /// </summary>
        public void ExportTo(string connectString, string tableName)
        {
            Connection connection = new ConnectionClass();
            connection.Open(connectString, null, null, 0);
            try
            {
                List<string> columns = new List<string>();
                foreach (Field field in Opened.Fields)
                    columns.Add("[" + field.Name + "] " + SqlType(field.Type));
                object affected;
                connection.Execute(string.Format("CREATE TABLE [{0}] ({1})", tableName, string.Join(", ", columns)), out affected, 0);
                Recordset export = new RecordsetClass();
                export.Open("SELECT * FROM [" + tableName + "]", connection, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, 0);
                for (int row = 1; row <= Count; row++)
                {
                    _records.AbsolutePosition = Row(row);
                    export.AddNew(Type.Missing, Type.Missing);
                    for (int i = 0; i < _records.Fields.Count; i++)
                        export.Fields[i].Value = _records.Fields[i].Value;
                    export.Update(Type.Missing, Type.Missing);
                }
                export.Close();
            }
            finally
            {
                connection.Close();
            }
        }

        private static string SqlType(DataTypeEnum type)
        {
            switch (type)
            {
                case DataTypeEnum.adBoolean:
                    return "YESNO";
                case DataTypeEnum.adDate:
                case DataTypeEnum.adDBDate:
                case DataTypeEnum.adDBTimeStamp:
                    return "DATETIME";
                case DataTypeEnum.adTinyInt:
                case DataTypeEnum.adUnsignedTinyInt:
                case DataTypeEnum.adSmallInt:
                case DataTypeEnum.adInteger:
                case DataTypeEnum.adBigInt:
                    return "INTEGER";
                case DataTypeEnum.adSingle:
                case DataTypeEnum.adDouble:
                case DataTypeEnum.adCurrency:
                case DataTypeEnum.adDecimal:
                case DataTypeEnum.adNumeric:
                    return "DOUBLE";
                default:
                    return "MEMO";
            }
        }
    }
}
