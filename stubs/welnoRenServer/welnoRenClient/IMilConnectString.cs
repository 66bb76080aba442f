// Stand-in for the welnoRen mail engine: the interface of the connection-string keeper.
namespace welnoRenClient
{
    public interface IMilConnectString
    {
        string connectString { get; set; }
        string Password { get; set; }
        string GetFullConnectString();
        void SetFullConnectString(string connectString);
    }
}
