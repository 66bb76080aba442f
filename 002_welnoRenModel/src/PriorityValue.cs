using System;
using System.Globalization;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// The priority a priority condition compares with. It is saved as the message priority
	/// number, 1 (highest) to 5 (lowest), that is the PriorityType value plus one.
	/// </summary>
	[Serializable]
	public sealed class PriorityValue
	{
		private readonly PriorityType _value;

		public PriorityValue(PriorityType value)
		{
			_value = value;
		}

		/// <summary>
		/// Text that is not a number from 1 to 5, an empty attribute included, gives Normal.
		/// </summary>
		public PriorityValue(string stringValue)
		{
			int number;
			if (int.TryParse(stringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)
				&& number >= 1 && number <= 5)
				_value = (PriorityType)(number - 1);
			else
				_value = PriorityType.Normal;
		}

		public PriorityType Value
		{
			get { return _value; }
		}

		public string StringValue
		{
			get { return ((int)_value + 1).ToString(CultureInfo.InvariantCulture); }
		}

		public override string ToString()
		{
			return Resource.GetString("Priority" + _value);
		}
	}
}
