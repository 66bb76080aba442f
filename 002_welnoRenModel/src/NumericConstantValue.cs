/*
 * A numeric constant used as a field value: StringValue puts ConstantPrefix before the number as
 * ToInvariant formats it, while ToString uses the current culture's formatting.
 */
using System;

namespace welnoRen.Model
{
	[Serializable]
	public class NumericConstantValue : FieldValue
	{
		private readonly double _constant;

		public NumericConstantValue(double constant)
		{
			_constant = constant;
		}

		public double Constant
		{
			get { return _constant; }
		}

		public override string StringValue
		{
			get { return ConstantPrefix + ToInvariant(_constant); }
		}

		public override string ToString()
		{
			return _constant.ToString();
		}
	}
}
