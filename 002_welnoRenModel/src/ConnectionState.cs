namespace welnoRen.Model
{
	/// <summary>
	/// State of a server's link to the mail engine; Unloading tells the web session to drop
	/// the server.
	/// </summary>
	public enum ConnectionState
	{
		Connected,
		Unloading
	}
}
