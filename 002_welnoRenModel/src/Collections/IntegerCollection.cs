using System;
using System.Collections.Generic;
using System.Globalization;

namespace welnoRen.Model.Collections
{
	/// <summary>
	/// A list of integers, such as message ids, that travels as separated text: "3,5,7" in a
	/// query string or inside a message store query.
	/// </summary>
	[Serializable]
	public class IntegerCollection : List<int>
	{
		public IntegerCollection(int capacity)
			: base(capacity)
		{
		}

		/// <summary>
		/// Reads comma-separated integers, skipping blank items, so "3, 5,,7" gives 3, 5 and 7
		/// and null gives an empty collection; any other item throws FormatException.
		/// </summary>
		public static IntegerCollection GetFromString(string values)
		{
			string[] items = (values ?? string.Empty).Split(',');
			IntegerCollection result = new IntegerCollection(items.Length);
			foreach (string item in items)
			{
				if (item.Trim().Length > 0)
					result.Add(int.Parse(item, NumberStyles.Integer, CultureInfo.InvariantCulture));
			}
			return result;
		}

		public string ToString(char separator)
		{
			return string.Join(separator.ToString(), ConvertAll(i => i.ToString(CultureInfo.InvariantCulture)));
		}

		/// <summary>
		/// The comma-separated form that GetFromString reads back.
		/// </summary>
		public override string ToString()
		{
			return ToString(',');
		}
	}
}
