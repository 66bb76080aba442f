using System;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// Where the value of one field sent to a web page comes from.
	/// </summary>
	[Serializable]
	public abstract class SingleFieldValue
	{
		public abstract HttpSingleFieldType Type { get; }

		/// <summary>
		/// The name of the kind of value, for lists to choose from.
		/// </summary>
		public string Label
		{
			get { return welnoRen.Resources.Resource.GetString(GetType().Name); }
		}
	}
}
