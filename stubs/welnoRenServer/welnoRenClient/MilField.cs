// Stand-in for the welnoRen mail engine: one field of the current record of its list cursor.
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

        public DataTypeEnum Type => Field.Type;

        public object Value
        {
            get { return Field.Value; }
            set { Field.Value = value; }
        }
    }
}
