/*
 * Declares the handler delegate for mailing events and the event status enum. The enum's values
 * are grouped in numbered bands: 1 to 2 for the mailer, 10 to 13 for the mailing, 20 to 22 for
 * backup, 30 to 40 for mailing actions, 50 to 56 for render, and 70 for the server. The backup and
 * render bands share numbers with MailingBackupStatus and RenderStatus, but RenderStatus values 57
 * and 58 have no match here. Null is 0 and therefore the default.
 */
namespace welnoRen.Model
{
    public delegate void MailingEventHandler(object sender, MailingEventArgs e);

    /// <summary>
    /// Lists Mailing events
    /// </summary>
    public enum MailingEventStatus
    {
        Null = 0,

        // Mailer Status
        MailerStopped = 1,
        MailerStarted = 2,

        // Mailing Status
        Sending = 10,
        Sent = 11,
        PartiallySent = 12,
        Aborted = 13,

        // Mailing BackupStatus
        Delete = 20,
        SaveHeader = 21,
        SaveFull = 22,

        MailingOpen = 30,
        MailingClose = 31,
        MailingRenderStatus = 32,
        MailingMailerStatus = 33,
        MailingDeleteCompleted = 34,
        MailingDiscard = 35,
        MailingCloseAll = 36,
        MailingCreate = 37,
        MailingDisconnect = 38,
        MailingLogChange = 39,
        MailingOpenAll = 40,

        RenderWaiting = 50,
        RenderWorking = 51,
        RenderPaused = 52,
        RenderAborted = 53,
        RenderCompleted = 54,
        RenderStopping = 55,
        RenderStarting = 56,

        ServerClose = 70
    }
}
