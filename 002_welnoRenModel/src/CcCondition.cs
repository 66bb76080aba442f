using System;
using welnoRen.Resources;
using welnoRen.Model;

namespace welnoRen.Model
{
	/// <summary>
	/// Handles incoming condition cc.
	/// </summary>
	[Serializable]
	public class CcCondition : ComparableCondition
	{
		/// <summary>
		/// Same relation set as From and To, so the three address conditions offer identical
		/// choices.
		/// </summary>
		protected static Relation[] _oRelations;

		/// <summary>
		/// Initialize the CcCondition objects.
		/// </summary>
		static CcCondition()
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
		/// Initialize a new CcCondition object.
		/// </summary>
		public CcCondition() : base("IncCondCcFmt", "CC")
		{
			// New conditions start with ContainsAny, the first entry of the relation list.
			_oRelation = _oRelations[0];
		}

		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondCC"); }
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
