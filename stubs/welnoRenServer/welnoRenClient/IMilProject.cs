// Stand-in for the welnoRen mail engine: the project of a mailing as its client sees it.
namespace welnoRenClient
{
    public interface IMilProject
    {
        bool IsOpen { get; }
        void Open(string mailingId);
        void Close();
        string QueryDatabaseInfos(string connectString, string query);
        IMilList GetListEx(MIL_LIST_TYPE type, string listName, bool forceRefresh);
        IMilList CreateAdoListEx(string connectString, string sqlQuery, bool forceRefresh);
        string GetHttpContent(string contentName);
        string SimulateIncomingMessage(byte[] message);
        object GetMessagePreview(string listName, int position);
    }
}
