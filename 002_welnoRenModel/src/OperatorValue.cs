namespace welnoRen.Model
{
    /// <summary>
    /// Possible |AND| and |OR| operator values. Used in conjunction with SqlWriter class.
    /// </summary>
    public enum OperatorValue
	{
		/// <summary>Value to be treated as |AND|.</summary>
		And, 

		/// <summary>Value to be treated as |OR|.</summary>
		Or 
	}

}
