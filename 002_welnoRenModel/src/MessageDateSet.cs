namespace welnoRen.Model
{
	/// <summary>
	/// MessageDateSet is used to destinguish if the date is represented in the Sending or Rendering dates of the message.
	/// </summary>
	public enum MessageDateSet
	{
		/// <summary>
		/// RenderTime destinguishes the message date set represents the RenderingDateTime.
		/// </summary>
		RenderTime, 
		/// <summary>
		/// SendingTime destinguishes the message date set represents the SendingDateTime.
		/// </summary>
		SendingTime,
		/// <summary>
		/// Now is the default of a mailing that has not chosen.
		/// </summary>
		Now
	}
}
