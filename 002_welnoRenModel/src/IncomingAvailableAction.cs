/*
 * Lists the available incoming actions, from Download to RedirectUrl.
 */
namespace welnoRen.Model
{
    public enum IncomingAvailableAction
    {
        Download,
        Script,
        Conditions,
        Save,
        Delete,
        RedirectUrl
    }
}
