// Stand-in for the welnoRen mail engine: the notification a mailing object sends when its project
// files or messages change.
namespace welnoRenSrv
{
    public delegate void _IMilMailerMailingEvents_OnXmlResultEventHandler(ref object cookie, ref object xmlResult);
}
