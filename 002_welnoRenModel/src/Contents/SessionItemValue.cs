using System;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// The value of an item of the rendering session.
	/// </summary>
	[Serializable]
	public sealed class SessionItemValue : SingleFieldValue
	{
		private string _value;

		public override HttpSingleFieldType Type
		{
			get { return HttpSingleFieldType.SessionItem; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
