using System;
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// PriorityCondition to incoming conditions.
	/// </summary>
	[Serializable]
	public class PriorityCondition : IncomingCondition
	{
		#region "Attributes"
		protected static Relation[] _oRelations;
		private Relation _oRelation;
		private PriorityValue _oPriority;
		#endregion


		#region "Implementation"

		/// <summary>
		/// Static constructor.
		/// </summary>
		static PriorityCondition()
		{
			_oRelations = new Relation[3] {
											  new Relation(RelationType.Is), 
											  new Relation(RelationType.IsAtLeast), 
											  new Relation(RelationType.IsAtMost)
										  };
		}

		/// <summary>
		/// Initialize a new PriorityCondition object.
		/// </summary>
		public PriorityCondition()
		{
			_oRelation = _oRelations[0];
			// New conditions match Normal priority with the Is relation.
			_oPriority = new PriorityValue(PriorityType.Normal);
		}

		/// <summary>
		/// Gets or sets the Relation for the priority condition.
		/// </summary>
		public Relation Relation
		{
			get { return _oRelation; }
			set { _oRelation = value; }
		}

		/// <summary>
		/// Gets or sets the Priority for the Condition.
		/// </summary>
		public PriorityValue Priority
		{
			get { return _oPriority; }
			set { _oPriority = value; }
		}

		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondPriority"); }
		}

		/// <summary>
		/// Gets the available relations.
		/// </summary>
		public Relation[] Relations
		{
			get { return _oRelations; }
		}

		/// <summary>
		/// Load data from node.
		/// </summary>
		/// <param name="node"></param>
		internal override bool Load(XmlNode node)
		{
			XmlElement element = node as XmlElement;

			if (element == null)
				return false;

			// Missing attributes are passed on as empty strings; Relation and PriorityValue decide
			// what that means.
			_oRelation = new Relation(element.GetAttribute("relation"));
			_oPriority = new PriorityValue(element.GetAttribute(ValueAttribute));

			return true;
		}

		/// <summary>
		/// Save data to node.
		/// </summary>
		/// <param name="parent"></param>
		internal override void Save(System.Xml.XmlElement parent)
		{
			XmlElement element = parent.OwnerDocument.CreateElement(PriorityElement);

			element.SetAttribute("relation", Relation.StringValue);
			// Relation and priority are saved as their string values so that Load can rebuild them
			// from the same text.
			element.SetAttribute(ValueAttribute, Priority.StringValue);
			parent.AppendChild(element);
		}

		public override string ToString()
		{
			if (Relation == null)
				return null;

			// The priority object itself is formatted, so its own ToString supplies the shown
			// text.
			return string.Format(Resource.GetString("IncCondPriorityFmt"), Relation.Text, Priority);
		}

		#endregion
	}
}
