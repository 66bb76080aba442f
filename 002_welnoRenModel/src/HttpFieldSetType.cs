namespace welnoRen.Model
{
	/// <summary>
	/// The HttpFieldSetType enumeration identifies the types of fields that may be posted by an HttpPostedField within an HttpPostedFieldSet.
	/// </summary>
	public enum HttpFieldSetType
	{
		/// <summary>
		/// Post values from the message record.
		/// </summary>
		RecordFields, 
		/// <summary>
		/// Post values from session items.
		/// </summary>
		SessionItems, 
		/// <summary>
		/// Post values from server variables.
		/// </summary>
		ServerVariables
	}
}
