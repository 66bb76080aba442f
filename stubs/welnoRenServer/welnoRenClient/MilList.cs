// Stand-in for the welnoRen mail engine: its cursor over a list's records. It reads the records of
// the list's query from the data source through ADODB when it is made, and writes each change
// back there at once (the record changed is found by its former values).
using System;
using System.Collections.Generic;
using System.Linq;
using ADODB;

namespace welnoRenClient
{
    internal sealed class MilList : IMilList
    {
        private readonly string _connectString;
        private readonly string _sqlQuery;
        private readonly List<string> _names = new List<string>();
        private readonly List<DataTypeEnum> _types = new List<DataTypeEnum>();
        private readonly List<object[]> _rows = new List<object[]>();
        private int _position = 1;
        private object[] _edited;
        private bool _adding;

        internal MilList(string connectString, string sqlQuery)
        {
            _connectString = connectString;
            _sqlQuery = sqlQuery;
            Open(_connectString, _sqlQuery, records =>
            {
                for (int i = 0; i < records.Fields.Count; i++)
                {
                    _names.Add(records.Fields[i].Name);
                    _types.Add(records.Fields[i].Type);
                }
                for (; !records.EOF; records.MoveNext())
                    _rows.Add(Values(records));
            });
        }

        internal static void Open(string connectString, string sqlQuery, Action<Recordset> action)
        {
            Connection connection = new ConnectionClass();
            connection.Open(connectString, null, null, 0);
            try
            {
                Recordset records = new RecordsetClass();
                records.Open(sqlQuery, connection, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, 0);
                try
                {
                    action(records);
                }
                finally
                {
                    records.Close();
                }
            }
            finally
            {
                connection.Close();
            }
        }

        private object[] Values(Recordset records)
        {
            object[] values = new object[_names.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = records.Fields[i].Value is DBNull ? null : records.Fields[i].Value;
            return values;
        }

        /// <summary>
        /// Moves the recordset to the record holding these values.
        /// </summary>
        private void Find(Recordset records, object[] values)
        {
            for (; !records.EOF; records.MoveNext())
                if (Values(records).SequenceEqual(values))
                    return;
            throw new System.Runtime.InteropServices.COMException("The record was changed or deleted by someone else.");
        }

        internal IList<string> Names => _names;

        /// <summary>
        /// The current record by field name.
        /// </summary>
        internal IDictionary<string, object> Record
        {
            get
            {
                Dictionary<string, object> record = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < _names.Count; i++)
                    record[_names[i]] = this[i];
                return record;
            }
        }

        internal DataTypeEnum Type(int index) => _types[index];

        /// <summary>
        /// The value of a field of the current record, with the pending changes.
        /// </summary>
        internal object this[int index]
        {
            get { return (_edited ?? _rows[_position - 1])[index]; }
            set
            {
                if (_edited == null)
                    _edited = (object[]) _rows[_position - 1].Clone();
                _edited[index] = value is DBNull ? null : value;
            }
        }

        public bool CanAddNew => true;
        public bool CanUpdate => true;
        public bool CanDelete => true;
        public bool BOF => _rows.Count == 0 || _position < 1;
        public bool EOF => _rows.Count == 0 || _position > _rows.Count;
        public int Count => _rows.Count;

        public int position
        {
            get { return _position; }
            set { _position = Math.Max(0, Math.Min(value, _rows.Count + 1)); }
        }

        public object Fields => new MilFields(this);

        public void Move(int offset)
        {
            position = _position + offset;
        }

        public void AddNew()
        {
            _edited = new object[_names.Count];
            _adding = true;
        }

        public void Update()
        {
            if (_edited == null)
                return;
            object[] former = _adding ? null : _rows[_position - 1];
            Open(_connectString, _sqlQuery, records =>
            {
                if (_adding)
                    records.AddNew(System.Type.Missing, System.Type.Missing);
                else
                    Find(records, former);
                for (int i = 0; i < _edited.Length; i++)
                    if (_adding ? _edited[i] != null : !Equals(_edited[i], former[i]))
                        records.Fields[i].Value = _edited[i] ?? DBNull.Value;
                records.Update(System.Type.Missing, System.Type.Missing);
            });
            if (_adding)
            {
                _rows.Add(_edited);
                _position = _rows.Count;
            }
            else
                _rows[_position - 1] = _edited;
            CancelUpdate();
        }

        public void CancelUpdate()
        {
            _edited = null;
            _adding = false;
        }

        public void Delete()
        {
            object[] former = _rows[_position - 1];
            Open(_connectString, _sqlQuery, records =>
            {
                Find(records, former);
                records.Delete(AffectEnum.adAffectCurrent);
            });
            _rows.RemoveAt(_position - 1);
        }

        public void DeleteAll()
        {
            Open(_connectString, _sqlQuery, records =>
            {
                for (; !records.EOF; records.MoveNext())
                    records.Delete(AffectEnum.adAffectCurrent);
            });
            _rows.Clear();
        }

        public void Sort(string column, bool ascending)
        {
            int index = _names.FindIndex(n => string.Equals(n, column, StringComparison.OrdinalIgnoreCase));
            List<object[]> sorted = (ascending ? _rows.OrderBy(r => r[index], Comparer.Instance) : _rows.OrderByDescending(r => r[index], Comparer.Instance)).ToList();
            _rows.Clear();
            _rows.AddRange(sorted);
        }

        public void Close()
        {
            _rows.Clear();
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
                object affected;
                connection.Execute(string.Format("CREATE TABLE [{0}] ({1})", tableName,
                    string.Join(", ", _names.Select((n, i) => "[" + n + "] " + SqlType(_types[i])))), out affected, 0);
            }
            finally
            {
                connection.Close();
            }
            Open(connectString, "SELECT * FROM [" + tableName + "]", records =>
            {
                foreach (object[] row in _rows)
                {
                    records.AddNew(System.Type.Missing, System.Type.Missing);
                    for (int i = 0; i < row.Length; i++)
                        if (row[i] != null)
                            records.Fields[i].Value = row[i];
                    records.Update(System.Type.Missing, System.Type.Missing);
                }
            });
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
                    return "LONGTEXT";
            }
        }

        /// <summary>
        /// Orders values of one column: empty ones first, then by their own order.
        /// </summary>
        private sealed class Comparer : IComparer<object>
        {
            internal static readonly Comparer Instance = new Comparer();

            public int Compare(object x, object y)
            {
                if (x == null || y == null)
                    return x == null ? (y == null ? 0 : -1) : 1;
                return x.GetType() == y.GetType() && x is IComparable
                    ? ((IComparable) x).CompareTo(y)
                    : string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase);
            }
        }
    }
}
