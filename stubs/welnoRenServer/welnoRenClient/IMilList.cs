// Stand-in for the welnoRen mail engine: its cursor over the records of a list (positions count
// from 1).
namespace welnoRenClient
{
    public interface IMilList
    {
        bool CanAddNew { get; }
        bool CanUpdate { get; }
        bool CanDelete { get; }
        bool BOF { get; }
        bool EOF { get; }
        int Count { get; }
        int position { get; set; }

        /// <summary>
        /// The fields of the current record: an object with Count and an Item indexer.
        /// </summary>
        object Fields { get; }

        void Move(int offset);
        void AddNew();
        void Update();
        void CancelUpdate();
        void Delete();
        void DeleteAll();
        void Sort(string column, bool ascending);
        void Close();
        void ExportTo(string connectString, string tableName);
    }
}
