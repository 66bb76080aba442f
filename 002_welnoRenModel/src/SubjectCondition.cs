using System;
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model
{

	/// <summary>
	/// Condition on the message subject, saved with a relation attribute and a comma-separated
	/// values attribute.
	/// </summary>
	[Serializable]
	public class SubjectCondition : ComparableCondition
	{
		protected static Relation[] _oRelations;

		/// <summary>
		/// Initialize the SubjectCondition objects.
		/// </summary>
		static SubjectCondition()
		{
			// The order here is the order offered to the user, and index 0 is the default relation
			// for new conditions.
			_oRelations = new Relation[12]
				{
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

		/// <summary>
		/// Initialize the SubjectCondition object.
		/// </summary>
		public SubjectCondition()
			: base("IncCondSubjectFmt", "Subject")
		{
			Relation = _oRelations[0];
		}

		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondSubject"); }
		}

		/// <summary>
		/// Gets the available relations.
		/// </summary>
		public override Relation[] Relations
		{
			get { return _oRelations; }
		}

		/// <summary>
		/// Loads SubjectCondition from Xml.
		/// </summary>
		/// <param name="node">Parameter with all xml data.</param>
		internal override bool Load(XmlNode node)
		{
			XmlElement element = node as XmlElement;

			if (element == null)
				return false;

			// Missing attributes come back as empty strings, so the relation and values are built
			// from empty text rather than left null.
			_oRelation = new Relation(element.GetAttribute("relation"));
			_oValue = new CommaSeparatedValues(element.GetAttribute(ValuesAttribute));

			return true;
		}

		/// <summary>
		/// Save data to node.
		/// </summary>
		/// <param name="parent"></param>
		internal override void Save(XmlElement parent)
		{
			// Only the relation and the values are written, so Load reads back exactly these two
			// attributes.
			XmlElement element = parent.OwnerDocument.CreateElement(ElementName);
			element.SetAttribute("relation", Relation.StringValue);
			element.SetAttribute(ValuesAttribute, _oValue.StringValue);
			parent.AppendChild(element);
		}
	}
}
