// Stand-in for the welnoRen mail engine: the server-wide mailer interface.
namespace welnoRenSrv
{
    public interface IMilMailer
    {
        string GetAccounts();
        string GetRights(string account);
        string GetIncomingQueues(string account);
        string GetOutgoingQueues(string account);
        string GetSharedLists(string account);
        object GetMailings(string account);
        void CreateMailing(string mailingId);
        void DeleteMailing(string mailingId);
        object DuplicateMailing(string sourceId, string destinationId);
        void RenameMailing(string mailingId, string newName);
        void SendMessage(string outgoingQueue, welnoRenClient.IMilMessage message, string receiver);
    }
}
