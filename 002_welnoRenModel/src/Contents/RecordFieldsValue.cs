using System;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// Every field of the receiver's record.
	/// </summary>
	[Serializable]
	public sealed class RecordFieldsValue : FieldSetValue
	{
		public override HttpFieldSetType Type
		{
			get { return HttpFieldSetType.RecordFields; }
		}
	}
}
