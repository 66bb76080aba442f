namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for eMDigitallySign.
	/// </summary>
	public enum DigitallySign
	{
		/// <summary>
		///Do not sign the message.
		/// </summary>
		No, 
		/// <summary>
		/// Sign the message and show the entire message.
		/// </summary>
		Clear, 
		/// <summary>
		/// Sign the message and only display the body of the message.
		/// </summary>
		Opaque
	}
}
