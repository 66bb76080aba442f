// Stand-in for the welnoRen mail engine: one field of the current record of its list cursor, read
// late-bound by the client. Type is the ADO type's name without "ad" (e.g. "VarWChar").
using ADODB;

namespace welnoRenClient
{
    public sealed class MilField
    {
        private readonly MilList _list;
        private readonly int _index;

        internal MilField(MilList list, int index)
        {
            _list = list;
            _index = index;
        }

        private Field Field => _list.Records.Fields[_index];

        public string Name => Field.Name;

        public string Type => Field.Type.ToString().Substring(2);

        public object Value
        {
            get { return Field.Value; }
            set { Field.Value = value; }
        }

        /// <summary>
        /// The data source tells which fields it numbers itself, but neither their defaults nor
        /// which may be empty: the other fields of an updatable list are written, may be empty and
        /// have no default.
        /// </summary>
        public bool ReadOnly => !_list.CanUpdate || (Field.Attributes & (int) FieldAttributeEnum.adFldUpdatable) == 0;

        public bool Nullable => true;

        public object DefaultValue => null;
    }
}
