namespace welnoRen.Model
{
	/// <summary>
	/// DeliveryStatusNotification identifies the type of MDSP messages the mailer should request from the SMTP server if an attempt to connect or deliver the message encounters a fatal failure. 
	/// </summary>
	public enum DeliveryStatusNotification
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
