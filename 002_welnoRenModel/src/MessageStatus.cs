/*
 * Message states; Unknown is 0, and the rest count up from 1.
 */
namespace welnoRen.Model
{
    public enum MessageStatus
    {
        Unknown = 0,
        InProgress,
        SendPending,
        Sent,
        Received,
        Aborted,
        Read,
        Sending,
        Bounced
    }
}
