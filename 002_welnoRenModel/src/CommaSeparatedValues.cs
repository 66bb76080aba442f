using System;
using System.Text;

namespace welnoRen.Model
{
	/// <summary>
	/// The values of a comparable condition, typed as one comma-separated text such as
	/// "Unsubscribe,Remove".
	/// </summary>
	[Serializable]
	public sealed class CommaSeparatedValues
	{
		private readonly string _stringValue;

		public CommaSeparatedValues(string stringValue)
		{
			_stringValue = stringValue ?? string.Empty;
		}

		/// <summary>
		/// The text as typed, which is what the condition saves.
		/// </summary>
		public string StringValue
		{
			get { return _stringValue; }
		}

		/// <summary>
		/// Gives the non-blank values, trimmed and quoted, joined by " {0} " so the caller can
		/// put "or" or "and" in with string.Format; braces inside the values are doubled. For
		/// example "a, b" gives "\"a\" {0} \"b\"".
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (string value in _stringValue.Split(','))
			{
				if (value.Trim().Length == 0)
					continue;
				if (sb.Length > 0)
					sb.Append(" {0} ");
				sb.Append('"').Append(value.Trim().Replace("{", "{{").Replace("}", "}}")).Append('"');
			}
			return sb.ToString();
		}
	}
}
