namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for DsnReturnType.
	/// </summary>
	public enum ReturnedMessage
	{
		/// <summary>
		/// Duplicates the values of MailingDSNReturn in the same order.
		/// </summary>
		HeaderOnly, 
		EntireMessage
	}
}
