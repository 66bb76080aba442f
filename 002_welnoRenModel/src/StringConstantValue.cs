/*
 * Wraps a fixed text as a field value, storing null as the empty string.
 */
using System;

namespace welnoRen.Model
{
	[Serializable]
	public class StringConstantValue : FieldValue
	{
		private readonly string _constant;

		public StringConstantValue(string constant)
		{
			_constant = constant ?? string.Empty;
		}

		public string Constant
		{
			get { return _constant; }
		}

		public override string StringValue
		{
			// Prefixed with ConstantPrefix, unlike ToString, which gives the bare text.
			get { return ConstantPrefix + _constant; }
		}

		public override string ToString()
		{
			return _constant;
		}
	}
}
