/*
 * Defines the incoming-mail conditions and how they are stored as XML. A factory picks a condition
 * subclass from an element's name; the caller then has the new object read that element through
 * Load and write it back under a parent through Save. Comparable conditions keep a relation and a
 * comma-separated value list, read from the "relation" and "values" attributes. Named comparable
 * conditions also carry a "name" attribute and share one fixed relation list. ToString builds a
 * localized description from a resource format string.
 */
using System;
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model
{
	[Serializable]
	public abstract class IncomingCondition : ICloneable
	{
		protected const String NameAttribute = "name";
		protected const String ValueAttribute = "value";

		protected const String YesAttributeValue = "yes";
		protected const String NoAttributeValue = "no";

		#region XML Element names

		protected const String BodyElement = "Body";
		protected const String BodyFieldElement = "BodyField";
		protected const String CcElement = "CC";
		protected const String DateElement = "Date";
		protected const String DsnElement = "DSN";
		protected const String FromElement = "From";
		protected const String HeaderElement = "Header";
		protected const String PriorityElement = "Priority";
		protected const String RecordAbsentElement = "RecordAbsent";
		protected const String RecordPresentElement = "RecordPresent";
		protected const String SizeElement = "Size";
		protected const String ScheduleElement = "Schedule";
		protected const String SMimeElement = "SMime";
		protected const String AttachmentElement = "Attachment";
		protected const String UnsubscribeElement = "Unsubscribe";
		protected const String SubjectElement = "Subject";
		protected const String ToElement = "To";
		protected const String FieldElement = "Field";
		#endregion // XML Element names
		internal abstract void Save(XmlElement parent);
	
		internal abstract Boolean Load(XmlNode node);
		
		public abstract String Label { get; }

		/// <summary>
		/// Only the object is created here; the caller must still call Load with the same element.
		/// Of the cases, only Header reads an attribute at this point, taking its name from the
		/// "name" attribute.
		/// </summary>
		public static IncomingCondition GetIncomingCondition(XmlElement child)
		{
			switch (child.Name)
			{
				case RecordPresentElement:
					return new RecordExistCondition();

				case RecordAbsentElement:
					return new RecordMissingCondition();

				case BodyElement:
					return new MessageBodyCondition();

				case BodyFieldElement:
					return new BodyCondition();

				case DsnElement:
					return new DsnCondition();

				case SubjectElement:
					return new SubjectCondition();

				case FromElement:
					return new FromCondition();

				case ToElement:
					return new ToCondition();

				case CcElement:
					return new CcCondition();

				case HeaderElement:
					return new HeaderCondition(child.GetAttribute(NameAttribute));

				case DateElement:
					return new DateCondition();
					
				case SizeElement:
					return new SizeCondition();

				case PriorityElement:
					return new PriorityCondition();

				case ScheduleElement:
					return new ScheduleCondition();

				case SMimeElement:
					return new SMimeCondition();

				case AttachmentElement:
					return new AttachmentCondition();

				case UnsubscribeElement:
					return new UnsubscribeCondition();

				// For "Field" elements the "type" attribute decides the subclass, and that choice
				// is left to ColumnCondition.
				case FieldElement:
					return ColumnCondition.GetColumnCondition( child.GetAttribute("type"));
			}
			// An unknown element name gives null, so callers must check before calling Load.
			return null;
		}
		internal IncomingCondition()
		{
		}

		#region ICloneable Members

		/// <summary>
		/// MemberwiseClone copies fields shallowly, so a clone shares the same Relation and
		/// CommaSeparatedValues objects with its original.
		/// </summary>
		public Object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion

		public virtual Boolean Editable { get { return true; } }
	}

	[Serializable]
	public abstract class ComparableCondition : IncomingCondition
	{
		protected const String ValuesAttribute = "values";
		protected String _sElementName;
		protected String _sResourceID;
		protected Relation _oRelation;
		protected CommaSeparatedValues _oValue;
		public abstract Relation[] Relations
		{
			get;
		}
		/// <summary>
		/// The value starts as an empty list, but the relation stays null here, so ToString returns
		/// null until a relation is set or loaded.
		/// </summary>
		protected ComparableCondition(String resourceID, String elementName)
			: base()
		{
			_sElementName = elementName;
			_sResourceID = resourceID;
			_oValue = new CommaSeparatedValues(String.Empty);
		}

		internal String ElementName
		{
			get
			{
				return _sElementName;
			}
			set
			{
				_sElementName = value;
			}
		}

		public Relation Relation
		{
			get
			{
				return _oRelation;
			}
			set
			{
				_oRelation = value;
			}
		}

		public String ResourceID
		{
			get
			{
				return _sResourceID;
			}
			set
			{
				_sResourceID = value;
			}
		}

		public CommaSeparatedValues Value
		{
			get
			{
				return _oValue;
			}
			set
			{
				_oValue = value;
			}
		}

		/// <summary>
		/// A node that is not an element returns false and leaves the current relation and value
		/// untouched.
		/// </summary>
		internal override Boolean Load(XmlNode node)
		{
			XmlElement e = node as XmlElement;
			if (e == null)
				return false;

			_oRelation = new Relation(e.GetAttribute("relation"));
			_oValue = new CommaSeparatedValues(e.GetAttribute(ValuesAttribute));

			return true;
		}

		internal override void Save(XmlElement parent)
		{
			XmlElement e = parent.OwnerDocument.CreateElement(this.ElementName);
			e.SetAttribute("relation", this.Relation.StringValue);
			e.SetAttribute(ValuesAttribute, _oValue.StringValue);
			parent.AppendChild(e);
		}

		/// <summary>
		/// Builds the text from the resource named by _sResourceID, with the relation text as {0}
		/// and the value list as {1}.
		/// </summary>
		public override String ToString()
		{
			if (this.Relation == null)
				return null;

			RelationType relation = this.Relation.Type;

			// Relations that need no value leave value null, so the {1} slot of the resource
			// format gets no text.
			String value = this.Relation.NeedValue ? _oValue.ToString() : null;

			if (value != null)
			{
				// The value text is itself used as a format string: its {0} slot gets the
				// localized "Or" for these six relations and "And" for every other one.
				if(relation == RelationType.ContainsAny || 
				   relation == RelationType.Is ||
				   relation == RelationType.BeginsWith ||
				   relation == RelationType.EndsWith ||
				   relation == RelationType.Matches ||
				   relation == RelationType.DoesNotContainAny)
					value = String.Format(value, Resource.GetString("Or"));
				else
					value = String.Format(value, Resource.GetString("And"));
			}

			return String.Format(Resource.GetString(_sResourceID), this.Relation.Text, value);
		}
	}

	[Serializable]
	public abstract class NamedComparableCondition : ComparableCondition
	{
		#region Fields

		/// <summary>
		/// One static array shared by every named condition subclass; Relations hands out this same
		/// array, so changing an element changes it for all instances.
		/// </summary>
		protected static Relation[] _oRelations;

		protected String _sName;

		#endregion

		static NamedComparableCondition()
		{
			_oRelations = new Relation[]{
					new Relation(RelationType.ContainsAny),
					new Relation(RelationType.ContainsAll),
					new Relation(RelationType.DoesNotContainAny),
					new Relation(RelationType.DoesNotContainAll),
					new Relation(RelationType.Is),
					new Relation(RelationType.IsNot),
					new Relation(RelationType.BeginsWith),
					new Relation(RelationType.EndsWith),
					new Relation(RelationType.Matches),
					new Relation(RelationType.DoesNotMatch),
					new Relation(RelationType.IsEmpty),
					new Relation(RelationType.IsNotEmpty)
			};
		}

		protected NamedComparableCondition(String name, String resourceID, String elementName)
			: base(resourceID, elementName)
		{
			_sName = name;
			// New instances start at the first entry, ContainsAny.
			_oRelation = _oRelations[0];
		}

		public String Name
		{
			get
			{
				return _sName;
			}
			set
			{
				_sName = value;
			}
		}

		#region IncomingCondition Members

		public override String Label
		{
			get
			{
				return Resource.GetString("OptIncCondHeader");
			}
		}

		#endregion

		public override Relation[] Relations
		{
			get
			{
				return NamedComparableCondition._oRelations;
			}
		}

		/// <summary>
		/// Reads the name too; unlike the base Load, it goes through the public properties.
		/// </summary>
		internal override Boolean Load(XmlNode node)
		{
			XmlElement e = node as XmlElement;
			if (e == null)
				return false;

			this.Name = e.GetAttribute(NameAttribute);
			this.Relation = new Relation(e.GetAttribute("relation"));
			this.Value = new CommaSeparatedValues(e.GetAttribute(ValuesAttribute));

			return true;
		}

		internal override void Save(XmlElement parent)
		{
			XmlElement e = parent.OwnerDocument.CreateElement(this.ElementName);
			e.SetAttribute(NameAttribute, this.Name);
			e.SetAttribute("relation", this.Relation.StringValue);
			e.SetAttribute(ValuesAttribute, _oValue.StringValue);
			parent.AppendChild(e);
		}

		/// <summary>
		/// Same layout as the base description, but the name is added as {0}, which moves the
		/// relation to {1} and the value to {2}.
		/// </summary>
		public override String ToString()
		{
			if (this.Relation == null)
				return null;

			RelationType relation = this.Relation.Type;

			String value = this.Relation.NeedValue ? _oValue.ToString() : null;

			if (value != null)
			{
				// Narrower than the base rule: only ContainsAny and DoesNotContainAny join values
				// with "Or"; Is, BeginsWith, EndsWith and Matches use "And" here.
				if (relation == RelationType.ContainsAny || relation == RelationType.DoesNotContainAny)
					value = String.Format(value, Resource.GetString("Or"));
				else
					value = String.Format(value, Resource.GetString("And"));
			}
			return String.Format(Resource.GetString(_sResourceID), this.Name, this.Relation.Text, value);
		}
	}
}
