using System;
using welnoRen.Resources;
using welnoRen.Model;

namespace welnoRen.Model
{
	/// <summary>
	/// Handles incoming condition msgbody.
	/// </summary>
	[Serializable]
	public class MessageBodyCondition : ComparableCondition
	{
		/// <summary>
		/// Body text offers no IsEmpty or IsNotEmpty, unlike the address and subject conditions.
		/// </summary>
		protected static Relation[] _oRelations;

		/// <summary>
		/// Initialize the MessageBodyCondition objects.
		/// </summary>
		static MessageBodyCondition()
		{
			_oRelations = new Relation[6]
				{
					new Relation(RelationType.ContainsAny),
					new Relation(RelationType.ContainsAll),
					new Relation(RelationType.DoesNotContainAny),
					new Relation(RelationType.DoesNotContainAll),
					new Relation(RelationType.Matches),
					new Relation(RelationType.DoesNotMatch)
				};
		}

		/// <summary>
		/// Initialize the MessageBodyCondition object.
		/// </summary>
		public MessageBodyCondition()
			: base("IncCondBodyFmt", "Body")
		{
			// New conditions start with ContainsAny, the first entry of the relation list.
			_oRelation = _oRelations[0];
		}

		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondMsgBody"); }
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
