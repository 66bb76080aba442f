using System;
using welnoRen.Resources;
using welnoRen.Model;

namespace welnoRen.Model
{
	/// <summary>
	/// Handles incoming condition to.
	/// </summary>
	[Serializable]
	public class ToCondition : ComparableCondition
	{
		/// <summary>
		/// Same relation set as From and Cc: contains, matches or emptiness tests only.
		/// </summary>
		protected static Relation[] _oRelations;

		/// <summary>
		/// Initialize the ToCondition object.
		/// </summary>
		static ToCondition()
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
		/// Initialize a new ToCondition object.
		/// </summary>
		public ToCondition()
			: base("IncCondToFmt", "To")
		{
			// New conditions start with ContainsAny, the first entry of the relation list.
			_oRelation = _oRelations[0];
		}

		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondTo"); }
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
