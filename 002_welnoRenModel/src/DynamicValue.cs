using System;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// A value the engine works out from the incoming message or the mailing, such as the
	/// sender's address.
	/// </summary>
	[Serializable]
	public class DynamicValue : FieldValue
	{
		private readonly DynamicValueType _type;

		public DynamicValue(DynamicValueType type)
		{
			_type = type;
		}

		public DynamicValueType Type
		{
			get { return _type; }
		}

		public override string StringValue
		{
			get { return DynamicPrefix + _type; }
		}

		/// <summary>
		/// Read from the "DynamicValue" + type name resource, e.g. "DynamicValueFromEmail".
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("DynamicValue" + _type); }
		}
	}
}
