// Stand-in for COM ADO (ADODB) fields: a recordset's columns, with ADO type names and the current
// row's values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static ADODB.DataTypeEnum;

namespace ADODB
{
    public class Field
    {
        private readonly Recordset _recordset;
        private readonly int _index;

        internal Field(Recordset recordset, int index, string name, DataTypeEnum type, int definedSize)
        {
            _recordset = recordset;
            _index = index;
            Name = name;
            Type = type;
            DefinedSize = definedSize;
        }

        public string Name { get; }

        public DataTypeEnum Type { get; }

        public int DefinedSize { get; }

        // A row number that the data source gives (SQLite's INTEGER PRIMARY KEY) is not written.
        public int Attributes => (int) (_recordset.IsRowId(_index) ? FieldAttributeEnum.adFldRowID : FieldAttributeEnum.adFldUpdatable);

        // DBNull.Value for a null, as in ADO; setting edits the current row until Update.
        public object Value
        {
            get => _recordset.Get(_index);
            set => _recordset.Set(_index, value);
        }

        // Jet type names (as the SQLite files keep them) and the commonest SQL ones, then CLR types.
        private static readonly Dictionary<string, DataTypeEnum> Types = new Dictionary<string, DataTypeEnum>(StringComparer.OrdinalIgnoreCase)
        {
            { "VARCHAR", adVarWChar }, { "NVARCHAR", adVarWChar }, { "String", adVarWChar }, { "CHAR", adWChar }, { "NCHAR", adWChar },
            { "TEXT", adLongVarWChar }, { "NTEXT", adLongVarWChar }, { "MEDIUMTEXT", adLongVarWChar }, { "LONGTEXT", adLongVarWChar },
            { "YESNO", adBoolean }, { "BIT", adBoolean }, { "Boolean", adBoolean },
            { "BYTE", adUnsignedTinyInt }, { "TINYINT", adUnsignedTinyInt }, { "SByte", adTinyInt }, { "SMALLINT", adSmallInt }, { "Int16", adSmallInt },
            { "INT", adInteger }, { "INTEGER", adInteger }, { "LONG", adInteger }, { "Int32", adInteger }, { "BIGINT", adBigInt }, { "Int64", adBigInt },
            { "SINGLE", adSingle }, { "REAL", adSingle }, { "DOUBLE", adDouble }, { "CURRENCY", adCurrency }, { "DECIMAL", adNumeric }, { "NUMERIC", adNumeric },
            { "DATETIME", adDate }, { "DATE", adDBDate }, { "TIME", adDBTime }, { "GUID", adGUID }, { "UNIQUEIDENTIFIER", adGUID },
            { "BINARY", adBinary }, { "VARBINARY", adVarBinary }, { "IMAGE", adLongVarBinary }, { "Byte[]", adLongVarBinary },
        };

        internal static DataTypeEnum TypeOf(string name, Type clrType) =>
            Types.TryGetValue(name, out DataTypeEnum type) || clrType != null && Types.TryGetValue(clrType.Name, out type) ? type : adVariant;
    }

    public class Fields : IEnumerable
    {
        private readonly List<Field> _fields;

        internal Fields(List<Field> fields)
        {
            _fields = fields;
        }

        public int Count => _fields.Count;

        // By name (any case) or by 0-based ordinal.
        public Field this[object Index] => Index is string name ? _fields[IndexOf(name)] : _fields[Convert.ToInt32(Index)];

        public IEnumerator GetEnumerator() => _fields.GetEnumerator();

        internal int IndexOf(string name)
        {
            int i = _fields.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0)
                throw new COMException("Item cannot be found in the collection corresponding to the requested name or ordinal.", _Connection.E_FAIL);
            return i;
        }
    }
}
