using System;

namespace welnoRen.Model
{
	/// <summary>
	/// An update that empties a nullable field.
	/// </summary>
	[Serializable]
	public class ClearValue : FieldValue
	{
		public override string StringValue
		{
			get { return ClearPrefix; }
		}
	}
}
