/*
 * A fixed text sent as one web page field; its Type is always Constant.
 */
using System;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// A fixed value.
	/// </summary>
	[Serializable]
	public sealed class SingleConstantValue : SingleFieldValue
	{
		/// <summary>
		/// Null until set; nothing here checks or defaults it.
		/// </summary>
		private string _value;

		public override HttpSingleFieldType Type
		{
			get { return HttpSingleFieldType.Constant; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
