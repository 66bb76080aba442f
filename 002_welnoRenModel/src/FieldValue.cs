using System;
using System.Globalization;
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// The value a field condition compares a field with, or the change an update action makes
	/// to it. It is saved in the "value" attribute as a prefix that names its kind followed by
	/// its text, e.g. "constant:12", "header:Subject", "dynamic:FromEmail" or "increment:1".
	/// Constants are written in the invariant culture, dates in the XML format.
	/// </summary>
	[Serializable]
	public abstract class FieldValue
	{
		internal const string ConstantPrefix = "constant:";
		internal const string HeaderPrefix = "header:";
		internal const string BodyPrefix = "body:";
		internal const string DynamicPrefix = "dynamic:";
		internal const string IncrementPrefix = "increment:";
		internal const string DecrementPrefix = "decrement:";
		internal const string ClearPrefix = "clear:";

		public abstract string StringValue { get; }

		/// <summary>
		/// Localized name of the kind of value, read from the resource named after the class,
		/// e.g. "HeaderFieldValue".
		/// </summary>
		public virtual string Label
		{
			get { return Resource.GetString(GetType().Name); }
		}

		public override string ToString()
		{
			return Label;
		}

		/// <summary>
		/// Rebuilds a value from its saved text. A constant gets the class of the field type,
		/// given as a FieldType.WelnorenType name, and text without a known prefix is taken as a
		/// constant as a whole; unreadable numbers give 0 and unreadable dates DateTime.MinValue.
		/// </summary>
		public static FieldValue Create(string value, string welnorenType)
		{
			value = value ?? string.Empty;
			if (value.StartsWith(HeaderPrefix))
				return new HeaderFieldValue(value.Substring(HeaderPrefix.Length));
			if (value.StartsWith(BodyPrefix))
				return new BodyFieldValue(value.Substring(BodyPrefix.Length));
			if (value.StartsWith(DynamicPrefix))
			{
				DynamicValueType type;
				if (!Enum.TryParse(value.Substring(DynamicPrefix.Length), true, out type))
					type = DynamicValueType.Unknown;
				return new DynamicValue(type);
			}
			if (value.StartsWith(IncrementPrefix))
				return new IncrementValue(ParseDouble(value.Substring(IncrementPrefix.Length)));
			if (value.StartsWith(DecrementPrefix))
				return new DecrementValue(ParseDouble(value.Substring(DecrementPrefix.Length)));
			if (value.StartsWith(ClearPrefix))
				return new ClearValue();

			string text = value.StartsWith(ConstantPrefix) ? value.Substring(ConstantPrefix.Length) : value;
			switch (new FieldType(welnorenType).DataType)
			{
				case EditDataType.Memo:
					return new MemoConstantValue(text);
				case EditDataType.Numeric:
					return new NumericConstantValue(ParseDouble(text));
				case EditDataType.Boolean:
					bool b;
					return new BooleanConstantValue(bool.TryParse(text, out b) && b);
				case EditDataType.Date:
				case EditDataType.Time:
					DateTime date;
					try { date = XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind); }
					catch (FormatException) { date = DateTime.MinValue; }
					return new DateTimeConstantValue(date);
				default:
					return new StringConstantValue(text);
			}
		}

		/// <summary>
		/// Reads a number typed by the user: in the current culture, else in the invariant one;
		/// blank text gives 0 and anything else throws FormatException.
		/// </summary>
		public static double GetDoubleValue(string text)
		{
			double d;
			if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
				return 0d;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d)
				|| double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return d;
			throw new FormatException(text);
		}

		internal static string ToInvariant(double d)
		{
			return d.ToString("R", CultureInfo.InvariantCulture);
		}

		private static double ParseDouble(string text)
		{
			double d;
			return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0d;
		}
	}
}
