namespace welnoRen.Model
{
	/// <summary>
	/// The HttpRecordSetEncoding enuemration identifies the means of passing a record set to an http content object.
	/// </summary> 
	public enum HttpEncoding
	{
		/// <summary>
		/// application/x-www-form-urlencoded
		/// </summary>
		FormUrlEncoded, 
		/// <summary>
		/// multipart/form-data
		/// </summary>
		MultiPartFormData
	}
}
