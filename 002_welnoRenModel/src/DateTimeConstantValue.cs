/*
 * A fixed date and time value: StringValue keeps it in a round-trip form, ToString in the current
 * culture's.
 */
using System;
using System.Xml;

namespace welnoRen.Model
{
	[Serializable]
	public class DateTimeConstantValue : FieldValue
	{
		private readonly DateTime _constant;

		public DateTimeConstantValue(DateTime constant)
		{
			_constant = constant;
		}

		public DateTime Constant
		{
			get { return _constant; }
		}

		public override string StringValue
		{
			// RoundtripKind keeps the Kind: a UTC value ends in "Z", a local one carries its
			// offset, an unspecified one neither.
			get { return ConstantPrefix + XmlConvert.ToString(_constant, XmlDateTimeSerializationMode.RoundtripKind); }
		}

		public override string ToString()
		{
			return _constant.ToString();
		}
	}
}
