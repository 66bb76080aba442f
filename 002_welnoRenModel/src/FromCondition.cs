using System;
using welnoRen.Resources;
using welnoRen.Model;

namespace welnoRen.Model
{
	/// <summary>
	/// Handles incoming condition from.
	/// </summary>
	[Serializable]
	public class FromCondition : ComparableCondition
	{
		/// <summary>
		/// Relations allowed for the sender; unlike Subject there is no Is, IsNot, BeginsWith or
		/// EndsWith.
		/// </summary>
		protected static Relation[] _oRelations;

		/// <summary>
		/// Initialize the FromCondition objects.
		/// </summary>
		static FromCondition()
		{
			_oRelations = new Relation[8]
				{
					new Relation(RelationType.ContainsAny),
					new Relation(RelationType.ContainsAll),
					new Relation(RelationType.DoesNotContainAny),
					new Relation(RelationType.DoesNotContainAll),
					new Relation(RelationType.Matches),
					new Relation(RelationType.DoesNotMatch),
					new Relation(RelationType.IsEmpty),
					new Relation(RelationType.IsNotEmpty)
				};
		}

		/// <summary>
		/// Initialize the FromCondition object.
		/// </summary>
		public FromCondition() : base("IncCondFromFmt", "From")
		{
			// New conditions start with the first relation in the list, ContainsAny.
			_oRelation = _oRelations[0];
		}

		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondFrom"); }
		}

		/// <summary>
		/// Gets the available relations.
		/// </summary>
		public override Relation[] Relations
		{
			get { return _oRelations; }
		}
	}
}
