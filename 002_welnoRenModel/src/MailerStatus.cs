/*
 * Mailer states with explicit values 0 to 3; NotAvailable, being 0, is the default.
 */
namespace welnoRen.Model
{
    public enum MailerStatus
    {
        NotAvailable = 0,
        Stopped = 1,
        Started = 2,
        Error = 3
    }
}
