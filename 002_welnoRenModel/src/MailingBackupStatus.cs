/*
 * Backup states numbered 20 to 22, the same values as MailingEventStatus Delete, SaveHeader and
 * SaveFull.
 */
namespace welnoRen.Model
{
	public enum MailingBackupStatus
	{
		No = 20,
		Header = 21,
		Yes = 22
	}
}
