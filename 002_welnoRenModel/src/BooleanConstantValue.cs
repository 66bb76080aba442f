/*
 * A fixed true or false value: ToString shows only the bool, while StringValue marks it as a
 * constant.
 */
using System;

namespace welnoRen.Model
{
	[Serializable]
	public class BooleanConstantValue : FieldValue
	{
		private readonly bool _constant;

		public BooleanConstantValue(bool constant)
		{
			_constant = constant;
		}

		public bool Constant
		{
			get { return _constant; }
		}

		public override string StringValue
		{
			// bool.ToString gives "True" or "False", so true yields the constant prefix followed
			// by "True".
			get { return ConstantPrefix + _constant; }
		}

		public override string ToString()
		{
			return _constant.ToString();
		}
	}
}
