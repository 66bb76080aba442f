namespace welnoRen.Model
{
	/// <summary>
	/// ReturnContent identifies how much of the incoming message should be appended to the DeliveryStatusNotification message.
	/// </summary>
	public enum MailingDSNReturn
	{
		/// <summary>
		/// Show only the message header.
		/// </summary>
		HeaderOnly, 
		/// <summary>
		/// Show the entire message including the header.
		/// </summary>
		EntireMessage
	} 
}
