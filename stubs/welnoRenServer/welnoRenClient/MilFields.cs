// Stand-in for the welnoRen mail engine: the fields of the current record of its list cursor, read
// late-bound by the client (Count, Item).
namespace welnoRenClient
{
    public sealed class MilFields
    {
        private readonly MilList _list;

        internal MilFields(MilList list)
        {
            _list = list;
        }

        public int Count => _list.Records.Fields.Count;

        public MilField this[int index] => new MilField(_list, index);
    }
}
