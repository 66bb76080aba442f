using System.Collections.ObjectModel;

namespace welnoRen.Model.Collections
{
	/// <summary>
	/// A list of strings that never holds a null or empty one: adding or setting such a string
	/// leaves the list as it was.
	/// </summary>
	public class NotEmptyStringCollection : Collection<string>
	{
		protected override void InsertItem(int index, string item)
		{
			if (!string.IsNullOrEmpty(item))
				base.InsertItem(index, item);
		}

		protected override void SetItem(int index, string item)
		{
			if (!string.IsNullOrEmpty(item))
				base.SetItem(index, item);
		}

		public string[] ToArray()
		{
			string[] result = new string[Count];
			CopyTo(result, 0);
			return result;
		}
	}
}
