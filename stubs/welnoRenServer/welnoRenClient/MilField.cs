// Stand-in for the welnoRen mail engine: one field of the current record of its list cursor.
using ADODB;

namespace welnoRenClient
{
    internal sealed class MilField
    {
        private readonly MilList _list;
        private readonly int _index;

        internal MilField(MilList list, int index)
        {
            _list = list;
            _index = index;
        }

        public string Name => _list.Names[_index];

        public DataTypeEnum Type => _list.Type(_index);

        public object Value
        {
            get { return _list[_index]; }
            set { _list[_index] = value; }
        }
    }
}
