namespace welnoRen.Model
{
	/// <summary>
	/// The HttpDataMethod enumuration identifies how the HttpUrl Content is to retrieve data.
	/// </summary>
	public enum HttpDataMethod
	{
		/// <summary>
		/// Data is provided by Url. (RFC 1866)
		/// </summary>
		Url,
		/// <summary>
		/// Data is provided through POST (linearized multipart/form-data or application/x-www-form-urlencoded). 
		/// </summary>
		Post
	}
}
