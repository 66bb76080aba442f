using System;
using System.Xml;

namespace welnoRen.Model
{
	/// <summary>
	/// Collection of incoming conditions to apply.
	/// </summary>
    [Serializable]
	public class IncomingConditionCollection : IncomingConditionCollectionBase
	{
		#region Constant
		/// <summary>
		/// Name of the attributes.
		/// </summary>
		private const string ActionAttribute = "action";		

		/// <summary>
		/// Value of the action attribute.
		/// </summary>
		private const string ActionDownloadAttributeValue = "download";

		/// <summary>
		/// Value of the action attribute.
		/// </summary>
		private const string ActionScriptAttributeValue = "runscript";

		/// <summary>
		/// Value of the action attribute.
		/// </summary>
		private const string ActionConditionsAttributeValue = "filtering";
		#endregion
        
        /// <summary>
        /// Cache containing the activated conditions.
        /// </summary>
        protected static IncomingConditionCollection _oConditions;

        /// <summary>
        /// Action to take if conditions match.
        /// </summary>
        private IncomingAvailableAction _eAction;

        #region Constructor
        ///<summary>Gets the list of condition known by the application.</summary> 
        public static IncomingConditionCollection GetConditionList()
        {
            return _oConditions;
        }

        /// <summary>
        /// The static list is built once per process, and the same instances are shared by every
        /// caller of GetConditionList.
        /// </summary>
        static IncomingConditionCollection()
		{
            _oConditions = new IncomingConditionCollection();
            _oConditions.Add(new SubjectCondition());
			_oConditions.Add(new HeaderCondition());
			_oConditions.Add(new ToCondition());
			_oConditions.Add(new CcCondition());
            _oConditions.Add(new FromCondition());
            _oConditions.Add(new DateCondition());
			_oConditions.Add(new SizeCondition());
            _oConditions.Add(new PriorityCondition());
            _oConditions.Add(new ScheduleCondition());
            _oConditions.Add(new SMimeCondition()); 
            _oConditions.Add(new UnsubscribeCondition());
		}

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public IncomingConditionCollection()
        {
            // New collections join their conditions with Or by default.
            _eOperator = IncomingBooleanOperator.Or;
        }
        #endregion

		#region Property
		///<summary>Gets or sets what to do if match.</summary>
		public IncomingAvailableAction Action
		{
			get{return _eAction;}
			set{_eAction = value;}
		}		
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Clones the condition.
        /// </summary>
        /// <returns>A copy (non deep copy) of the condition.</returns>
        public override object Clone()
        {
            // A shallow copy: the clone shares the same condition objects with the source
            // collection.
            return this.MemberwiseClone();
        }
        #endregion

		#region Xml Functions
		///<summary>Builds the filter from a node.</summary>
		///<value>The new node to use to fill the conditions.</value>
		///<returns>True if created succesfully, false otherwise.</returns>
		internal override bool Load(XmlNode node)
		{
			bool ret;
			XmlElement elem = node as XmlElement;
			if (elem == null)
				return false;

			// The existing conditions are cleared first, so a load that fails later leaves the
			// collection empty rather than half merged.
			Clear();

			// FIRST
			Action = GetAction(elem.GetAttribute(ActionAttribute));

			// SECOND
			XmlHelper hp = new XmlHelper(elem);
			// A missing conditions element is created, so a filter with no conditions still loads
			// successfully.
			XmlElement conds = hp.GetNode(ConditionsElement, true) as XmlElement;	// if not found build a new one
            ret = base.Load(conds);
			return ret;
		}

		///<summary>Saves the filter to the node.</summary>
		///<value>The node to use to save the filter created.</value>
		internal override void Save(XmlElement parent)
		{
			// 1 OBTAIN COND ELEMENT
			XmlHelper hp = new XmlHelper(parent);
			// The Filtering element is rebuilt, so conditions saved earlier are replaced rather
			// than appended.
			XmlElement elem = hp.Rebuild("Filtering") as XmlElement;

			// 2 CONDITION STUFF
			elem.SetAttribute(ActionAttribute, GetAction(Action));
			base.Save(elem);
		}
		#endregion
		#region Support Functions
		private static IncomingAvailableAction GetAction(string s)
		{
			// An empty or missing action attribute means Download.
			if (string.IsNullOrEmpty(s))
				return IncomingAvailableAction.Download;

			if (string.Compare(s, ActionConditionsAttributeValue, true) == 0)
				return IncomingAvailableAction.Conditions;

			if (string.Compare(s, ActionScriptAttributeValue, true) == 0)
				return IncomingAvailableAction.Script;

			return IncomingAvailableAction.Download;
		}

		private static string GetAction (IncomingAvailableAction a)
		{
			string ret;
			switch (a)
			{
				case IncomingAvailableAction.Download:
                    ret = ActionDownloadAttributeValue;
                    break;

				case IncomingAvailableAction.Conditions:
					ret = ActionConditionsAttributeValue;
                    break;

				// Every action other than Download and Conditions is saved as runscript.
				default:
					ret = ActionScriptAttributeValue;
                    break;
			}
			return ret;
		}	
		#endregion
	}
}
