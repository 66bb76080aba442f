/*
 * Render states; values 50 to 56 match the MailingEventStatus render values, but 57 and 58 do not.
 */
namespace welnoRen.Model
{
    public enum RenderStatus
    {
        NotAvailable = 0,
		Waiting = 50,
		Working = 51,
		Paused = 52,
		Aborted = 53,
		Completed = 54,
        Stopping = 55,
        Starting = 56,
        AbortedResumable = 57,
        Unknown = 58
    }
}
