namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for BooleanOperator.
	/// </summary>
	public enum IncomingBooleanOperator
	{
		/// <summary>
		/// Says how several incoming conditions are combined.
		/// </summary>
		And,
		Or
	}
}
