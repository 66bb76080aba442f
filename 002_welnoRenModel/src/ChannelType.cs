namespace welnoRen.Model
{
	/// <summary>
	/// The ways a list can reach its receivers; stored as "email" or "sms" by Channel.
	/// </summary>
	public enum ChannelType
	{
		Email,
		Sms
	}
}
