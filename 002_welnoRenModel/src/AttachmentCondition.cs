/*
 * Defines the attachment condition as a comparable condition with a fixed list of eight relations.
 * Each instance offers the same shared list and starts on its first entry, Is.
 */
using System;
using welnoRen.Resources;
using welnoRen.Model;

namespace welnoRen.Model
{
	/// <summary>
	/// Handles incoming condition attachment.
	/// </summary>
	[Serializable]
	public class AttachmentCondition : ComparableCondition
	{
		#region "Attributes"
		/// <summary>
		/// Shared by every instance. Relations returns this same array, so changing an element
		/// changes it for all attachment conditions.
		/// </summary>
		protected static Relation[] _oRelations;

		#endregion

		static AttachmentCondition()
		{
			_oRelations = new Relation[8] 
				{
					new Relation(RelationType.Is),
					new Relation(RelationType.IsNot),
					new Relation(RelationType.ContainsAny),
					new Relation(RelationType.DoesNotContainAll),
					new Relation(RelationType.BeginsWith),
					new Relation(RelationType.EndsWith),
					new Relation(RelationType.Matches),
					new Relation(RelationType.DoesNotMatch)
				};
		}

		public AttachmentCondition() : base("OptIncCondAttachmentFmt", "Attachment")
		{
			// Sets the inherited relation field so that a new condition starts on Is.
			_oRelation = _oRelations[0];
		}


		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondAttachment"); }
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
