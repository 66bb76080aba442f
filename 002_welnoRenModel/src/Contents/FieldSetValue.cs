using System;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// A set of fields sent to a web page, all the items of one source.
	/// </summary>
	[Serializable]
	public abstract class FieldSetValue
	{
		public abstract HttpFieldSetType Type { get; }

		/// <summary>
		/// The name of the kind of set, for lists to choose from.
		/// </summary>
		public string Label
		{
			get { return welnoRen.Resources.Resource.GetString(GetType().Name); }
		}
	}
}
