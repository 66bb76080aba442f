namespace welnoRen.Model
{
	/// <summary>
	/// MessagePriority identifies the urgency of the message.
	/// </summary>
	public enum MessagePriority
	{
		/// <summary>
		/// Specifies the printing/display urgency of Highest in the interval between 1 (Low) and 5 (Highest).
		/// </summary>
		Highest = 1,
		/// <summary>
		/// Specifies the printing/display urgency of High in the interval between 1 (Low) and 5 (Highest).
		/// </summary>
		High = 2,
		/// <summary>
		/// Specifies the printing/display urgency of Normal in the interval between 1 (Low) and 5 (Highest).
		/// </summary>
		Normal = 3,
		/// <summary>
		/// Specifies the printing/display urgency of Low in the interval between 1 (Low) and 5 (Highest).
		/// </summary>
		Low = 4,
		/// <summary>
		/// Specifies the printing/display urgency of Lowest in the interval between 1 (Low) and 5 (Highest).
		/// </summary>
		Lowest = 5
	}
}
