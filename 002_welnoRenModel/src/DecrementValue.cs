using System;

namespace welnoRen.Model
{
	/// <summary>
	/// An update that decrements a numeric field by a step.
	/// </summary>
	[Serializable]
	public class DecrementValue : FieldValue
	{
		private readonly double _decrement;

		public DecrementValue(double decrement)
		{
			_decrement = decrement;
		}

		public double Decrement
		{
			get { return _decrement; }
		}

		public override string StringValue
		{
			get { return DecrementPrefix + ToInvariant(_decrement); }
		}

		public override string ToString()
		{
			return "-" + _decrement;
		}
	}
}
