namespace welnoRen.Model
{
	/// <summary>
	/// The roles a list column can be bound to; an account offers Sms only when licensed.
	/// </summary>
	public enum BindingType
	{
		Email,
		FirstName,
		LastName,
		Sms
	}
}
