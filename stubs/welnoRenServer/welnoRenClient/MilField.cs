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
        /// The data source tells neither which fields it fills itself nor their defaults: every
        /// field of an updatable list is written, may be empty and has no default.
        /// </summary>
        public bool ReadOnly => !_list.CanUpdate;

        public bool Nullable => true;

        public object DefaultValue => null;
    }
}
