namespace welnoRen.Model
{
	/// <summary>
	/// DeliveryStatusNotification identifies the type of MDSP messages the mailer should simulate as being returned. 
	/// </summary>
	public enum MailingDSN
	{
		/// <summary>
		/// Never request delivery status notification.
		/// </summary>
		Never, 
		/// <summary>
		/// Request status notification be delivered to the world on success.
		/// </summary>
		Success, 
		/// <summary>
		/// Request status notification be delivered to the world on failure.
		/// </summary>
		Failure, 
		/// <summary>
		/// Request status notification be delivered to the world on delay.
		/// </summary>
		Delay
	} 	
	
}
