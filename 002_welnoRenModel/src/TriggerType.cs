namespace welnoRen.Model
{
	/// <summary>
	/// TriggerType identifies the type of trigger that can be used to indicate when a schedule should be active.
	/// </summary>
	public enum TriggerType
	{
		/// <summary>
		/// Once is used when the trigger type will only occur once.
		/// </summary>
		Once,
		/// <summary>
		/// Daily is used when the trigger type should occur daily.
		/// </summary>
		Daily,
		/// <summary>
		/// Weekly is used when the trigger type should occur weekly.
		/// </summary>
		Weekly

	}
}
