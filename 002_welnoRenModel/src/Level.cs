namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for ServerLevels.
	/// </summary>
	public enum Level
	{
        /// <summary>
        /// The numbers rise with the level, so levels can be compared as integers.
        /// </summary>
        Invalid = 0,
        Professional = 1,
		Bronze = 2,
		Silver = 3,
		Gold = 4,
		Platinum = 5,
        ServiceProvider = 6
	}
}
