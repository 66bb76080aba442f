// Stand-in for the welnoRen mail engine: its cursor over a list's records, an ADODB recordset of
// the list's query kept open on the data source; changes are written there by the recordset.
using System;
using System.Collections.Generic;
using ADODB;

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

        internal MilList(string connectString, string sqlQuery)
        {
            _connectString = connectString;
            _sqlQuery = sqlQuery;
        }

        /// <summary>
        /// The recordset, running the query again when the cursor was closed.
        /// </summary>
        private Recordset Opened
        {
            get
            {
                if (_records == null)
                {
                    _connection = new ConnectionClass();
                    _connection.Open(_connectString, null, null, 0);
                    _records = new RecordsetClass();
                    _records.Open(_sqlQuery, _connection, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, 0);
                    _position = 1;
                    _adding = false;
                }
                return _records;
            }
        }

        /// <summary>
        /// The recordset, standing on the current record (or on the one being added).
        /// </summary>
        internal Recordset Records
        {
            get
            {
                if (!_adding && !BOF && !EOF && Opened.AbsolutePosition != _position)
                    _records.AbsolutePosition = _position;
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
        public int Count => Opened.RecordCount;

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
        }

        public void DeleteAll()
        {
            for (Opened.MoveFirst(); !_records.EOF; _records.MoveNext())
                _records.Delete();
        }

        public void Sort(string column, bool ascending)
        {
            Opened.Sort = "[" + column + "]" + (ascending ? " ASC" : " DESC");
            _position = 1;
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
                    _records.AbsolutePosition = row;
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
