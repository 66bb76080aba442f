using System;
using System.Collections.Generic;

namespace welnoRen.Model
{
	/// <summary>
	/// The fields of a list cursor in the cursor's order, also indexed by name ignoring case.
	/// </summary>
	[Serializable]
	public sealed class FieldCollection : List<Field>
	{
		public FieldCollection()
		{
		}

		public FieldCollection(int capacity)
			: base(capacity)
		{
		}

		/// <summary>
		/// The first field with that name, or null when there is none.
		/// </summary>
		public Field this[string name]
		{
			get { return Find(f => string.Compare(f.Name, name, StringComparison.OrdinalIgnoreCase) == 0); }
		}

		public bool ContainsKey(string name)
		{
			return this[name] != null;
		}
	}
}
