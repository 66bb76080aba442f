using System.Collections;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// The kinds of values offered for a field or a set of fields sent to a web page.
	/// </summary>
	public sealed class ValueCollection : ArrayList
	{
	}
}
