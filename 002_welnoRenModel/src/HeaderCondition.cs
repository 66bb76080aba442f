/*
 * Header-field condition on NamedComparableCondition; the parameterless constructor passes a null
 * header name.
 */
using System;

namespace welnoRen.Model
{
	[Serializable]
	public class HeaderCondition : NamedComparableCondition
	{
		public HeaderCondition(string header)
			: base(header, "IncCondHeaderFieldFmt", "Header") { }

		public HeaderCondition()
			: this((string)null) { }
	}
}
