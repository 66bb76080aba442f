/*
 * Holds incoming conditions for record actions: one shared list, built once with an instance of
 * each supported condition type, is handed out by GetConditionList, while separate instances act
 * as the field bags of record actions and write their conditions as XML.
 */
namespace welnoRen.Model {
	using System;
	using System.Xml;

	/// <summary>Collezione di parametri (<see cref="IncomingRecordConditionCollection"/>).</summary>
	[Serializable]
	public class IncomingRecordConditionCollection : IncomingConditionCollectionBase {
		/// <summary>
		/// Elenco di condizioni di ricezione.
		/// </summary>
		protected static IncomingRecordConditionCollection _oConditions;

		/// <summary>
		/// Ritorna l'elenco di condizioni valide per le azioni.
		/// </summary>
		public static IncomingRecordConditionCollection GetConditionList() { return _oConditions; }
		/// <summary>
		/// Runs once before the type is first used, so every caller of GetConditionList gets this
		/// same instance and sees any change made to it.
		/// </summary>
		static IncomingRecordConditionCollection () {
			_oConditions = new IncomingRecordConditionCollection();
			_oConditions.Add(new MessageBodyCondition());
			_oConditions.Add(new SubjectCondition());
			_oConditions.Add(new HeaderCondition());
			_oConditions.Add(new BodyCondition());
			_oConditions.Add(new ToCondition());
			_oConditions.Add(new CcCondition());
			_oConditions.Add(new FromCondition());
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
		
		/// <summary>
		/// Clona l'elenco di parametri.
		/// </summary>
		public override Object Clone() { return MemberwiseClone(); }

		internal override void Save(XmlElement parent) {
			// Each condition writes its own child into parent in list order; the add and update
			// record actions then remove the relation attribute from those children.
			foreach (IncomingCondition oCnd in this) oCnd.Save(parent);
		}
	}
}
