using System;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// A relation of a condition or filter, such as "is" or "contains". It is saved in the
	/// "relation" attribute as the name of its RelationType; a field saved with no relation is an
	/// assignment, which takes its value as Is does, and other text that names no relation gives
	/// Unknown.
	/// </summary>
	[Serializable]
	public sealed class Relation
	{
		private readonly RelationType _type;

		public Relation(RelationType type)
		{
			_type = type;
		}

		public Relation(string stringValue)
		{
			RelationType type;
			// Enum.TryParse also accepts numbers, so only names are let through.
			if (string.IsNullOrEmpty(stringValue))
				type = RelationType.Is;
			else if (!char.IsLetter(stringValue[0]) || !Enum.TryParse(stringValue.Trim(), true, out type))
				type = RelationType.Unknown;
			_type = type;
		}

		public RelationType Type
		{
			get { return _type; }
		}

		/// <summary>
		/// Every relation before IsNull compares with a value; IsNull and those after it take no
		/// value or a special one, and Unknown none.
		/// </summary>
		public bool NeedValue
		{
			get { return _type < RelationType.IsNull; }
		}

		public string StringValue
		{
			get { return _type.ToString(); }
		}

		/// <summary>
		/// The localized caption, read from the "Relation" + type name resource.
		/// </summary>
		public string Text
		{
			get { return Resource.GetString("Relation" + _type); }
		}

		public override string ToString()
		{
			return Text;
		}

		public override bool Equals(object obj)
		{
			Relation other = obj as Relation;
			return other != null && other._type == _type;
		}

		public override int GetHashCode()
		{
			return _type.GetHashCode();
		}

		public static bool operator ==(Relation a, Relation b)
		{
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(Relation a, Relation b)
		{
			return !(a == b);
		}
	}
}
