/*
 * Builds one shared list of every incoming-rule condition type once, in the static constructor,
 * and hands it out through GetConditionList. A new instance sets its operator to Or. Clone makes a
 * shallow copy.
 */
using System;

namespace welnoRen.Model {

	[Serializable()]
	public class IncomingRuleConditionCollection : IncomingConditionCollectionBase {

		protected static IncomingRuleConditionCollection _oConditions;

		public static IncomingRuleConditionCollection GetConditionList() {

			return _oConditions;
		}

		/// <summary>
		/// Runs once before the type is first used, so GetConditionList returns this list from then
		/// on and does not return null. Creating the list here calls the instance constructor, so
		/// the shared list also uses Or.
		/// </summary>
		static IncomingRuleConditionCollection() {

			_oConditions = new IncomingRuleConditionCollection();

			_oConditions.Add(new MessageBodyCondition());
			_oConditions.Add(new SubjectCondition());
			_oConditions.Add(new HeaderCondition());
			_oConditions.Add(new BodyCondition());
			_oConditions.Add(new ToCondition());
			_oConditions.Add(new CcCondition());
			_oConditions.Add(new FromCondition());
			_oConditions.Add(new AttachmentCondition());
			_oConditions.Add(new DateCondition());
			_oConditions.Add(new SizeCondition());
			_oConditions.Add(new PriorityCondition());
			_oConditions.Add(new DsnCondition());
			_oConditions.Add(new ScheduleCondition());
			_oConditions.Add(new RecordExistCondition());
			_oConditions.Add(new RecordMissingCondition());
			_oConditions.Add(new SMimeCondition());
			_oConditions.Add(new UnsubscribeCondition());
		}

		public IncomingRuleConditionCollection() {

			_eOperator = IncomingBooleanOperator.Or;
		}

		/// <summary>
		/// MemberwiseClone copies fields shallowly, so reference-typed fields in this class and its
		/// base point at the same objects in the clone.
		/// </summary>
		public override object Clone() {

			return MemberwiseClone();
		}
	}
}
