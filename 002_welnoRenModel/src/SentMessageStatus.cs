namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for SentMessageStatus.
	/// </summary>
	public enum SentMessageStatus
	{
		/// <summary>
		/// Opened depends on tracking data, while Sent needs only delivery.
		/// </summary>
		Opened,
		NotOpened,
		Sent
	}
}
