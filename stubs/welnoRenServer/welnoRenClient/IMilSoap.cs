// Stand-in for the welnoRen mail engine: the interface of its SOAP caller.
namespace welnoRenClient
{
    public interface IMilSoap
    {
        string Url { get; set; }
        string Namespace { get; set; }
        string Version { get; set; }
        string UserName { get; set; }
        string Password { set; }
        void AddParam(string name, string value);
        void OpenStruct(string name);
        void CloseStruct();
        string Call(string method);
        void Reset();
    }
}
