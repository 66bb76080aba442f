namespace welnoRen.Model
{
	/// <summary>
	/// Yes enumerated values are used to identify a Booleanish type that can be either a Yes No or depending.
	/// </summary>
	public enum YesNoCondition
	{
		/// <summary>
		/// Condition means the outcome is decided by a condition and not fixed at Yes or No.
		/// </summary>
		No, 
		Yes, 
		Condition
	}
}
