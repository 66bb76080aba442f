using System;

namespace welnoRen.Model
{
	/// <summary>
	/// The value of a named field of the incoming message's body.
	/// </summary>
	[Serializable]
	public class BodyFieldValue : FieldValue
	{
		private readonly string _field;

		public BodyFieldValue(string field)
		{
			_field = field ?? string.Empty;
		}

		public string Field
		{
			get { return _field; }
		}

		public override string StringValue
		{
			get { return BodyPrefix + _field; }
		}

		public override string ToString()
		{
			return Label + " \"" + _field + "\"";
		}
	}
}
