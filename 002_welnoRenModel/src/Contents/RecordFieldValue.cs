using System;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// The value of a field of the receiver's record.
	/// </summary>
	[Serializable]
	public sealed class RecordFieldValue : SingleFieldValue
	{
		private string _field;

		public override HttpSingleFieldType Type
		{
			get { return HttpSingleFieldType.RecordField; }
		}

		public string Field
		{
			get { return _field; }
			set { _field = value; }
		}
	}
}
