using System.Collections.Generic;

namespace welnoRen.Model.Tracking
{
	/// <summary>
	/// Defines a dictionary with cached integer enumeration values.
	/// </summary>
	/// <remarks>This type does not protect against multiple accesses from the client. Make this clear in the outer objects.</remarks>
	public class IntegerValueCacheDictionary : Dictionary<int, Values>
	{
		/// <summary>
		/// Initializes a new instance of the IntegerValueCacheDictionary class.
		/// </summary>
		public IntegerValueCacheDictionary()
			: base()
		{
		}
	}
}
