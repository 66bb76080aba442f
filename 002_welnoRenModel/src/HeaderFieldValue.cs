using System;

namespace welnoRen.Model
{
	/// <summary>
	/// The value of a named field of the incoming message's header.
	/// </summary>
	[Serializable]
	public class HeaderFieldValue : FieldValue
	{
		private readonly string _field;

		public HeaderFieldValue(string field)
		{
			_field = field ?? string.Empty;
		}

		public string Field
		{
			get { return _field; }
		}

		public override string StringValue
		{
			get { return HeaderPrefix + _field; }
		}

		public override string ToString()
		{
			return Label + " \"" + _field + "\"";
		}
	}
}
