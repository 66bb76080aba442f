/// <remarks>welnoRen.Model.VerifyAction</remarks>
public enum VerifyAction
{
	/// <summary>
	/// Delete the address after the check operation
	/// </summary>
	Delete = 0,

	/// <summary>
	/// Waits for an operator action
	/// </summary>
	Manual = 1,

	/// <summary>
	/// Updates the field according to the value of the 'UpdateFieldXXX'
	/// properties of the <see cref="VerifySettings"/> object
	/// </summary>
	UpdateField	= 2
}
