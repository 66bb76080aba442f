/*
 * Schedule states, with Enabled as 0 and therefore the default.
 */
namespace welnoRen.Model
{
    public enum ScheduleStatus
    {
        Enabled = 0,
		Disabled = 1,
		Unscheduled = 2,
        NotAvailable = 3
    }
}
