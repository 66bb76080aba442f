using System.Collections.Generic;

namespace welnoRen.Model.Collections
{
	/// <summary>
	/// A read-only view over a dictionary, the framework's own under the model's name: lookups
	/// go through, every write throws NotSupportedException.
	/// </summary>
	public class ReadOnlyDictionary<TKey, TValue> : System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>
	{
		public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary)
			: base(dictionary)
		{
		}
	}
}
