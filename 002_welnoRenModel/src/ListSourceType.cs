namespace welnoRen.Model
{
    /// <summary>
	/// List Sources enumaration identifies the list source type.
	/// </summary>
	public enum ListSourceType
	{
		/// <summary>
		/// Database006: Database who can contains lists of receivers.
		/// </summary>
		Database,
		/// <summary>
		/// Shared List: Option in List Source that is share on Optin 
		/// </summary>
		WelnorenOptInService,
		/// <summary>
		/// Shared List: Option in List Source that is share via Pixi 
		/// </summary>
		Pixi
	}

}
