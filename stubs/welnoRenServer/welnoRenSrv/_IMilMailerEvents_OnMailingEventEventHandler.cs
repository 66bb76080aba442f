// Stand-in for the welnoRen mail engine: the mailer's notification of a mailing event (the
// numbers of the model's MailingEventStatus).
namespace welnoRenSrv
{
    public delegate void _IMilMailerEvents_OnMailingEventEventHandler(int status, string mailingId);
}
