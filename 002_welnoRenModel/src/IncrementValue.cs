using System;

namespace welnoRen.Model
{
	/// <summary>
	/// An update that increments a numeric field by a step.
	/// </summary>
	[Serializable]
	public class IncrementValue : FieldValue
	{
		private readonly double _increment;

		public IncrementValue(double increment)
		{
			_increment = increment;
		}

		public double Increment
		{
			get { return _increment; }
		}

		public override string StringValue
		{
			get { return IncrementPrefix + ToInvariant(_increment); }
		}

		public override string ToString()
		{
			return "+" + _increment;
		}
	}
}
