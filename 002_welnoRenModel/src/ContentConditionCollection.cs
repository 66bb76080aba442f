/*
 * Defines the base type for stored content conditions and a collection of them that reads and
 * writes a Conditions XML element carrying an and/or operator. Load keeps any conditions already
 * present and appends each Field child it can load. Save writes the operator first, then lets each
 * condition write itself inside the same element.
 */
using System;
using System.Collections;
using System.Xml;

namespace welnoRen.Model
{
	/// <summary>Abstract class for defining tags for personalizing content.</summary>
	[Serializable]
	public abstract class ContentCondition
	{
	    internal abstract void Save(XmlElement parent);

		internal abstract bool Load(XmlNode node);

	    /// <summary>
	    /// The internal constructor means only types in this assembly can derive from this class.
	    /// </summary>
	    internal ContentCondition()
	    {
	    }
    }

	/// <summary>
	/// Encapsulate a collection of ContentCondition objects.  Derives from CollectionBase.
	/// </summary>
	[Serializable]
	public class ContentConditionCollection : CollectionBase
	{
        private const string ConditionsElement = "Conditions";
        private const string OperatorAttribute = "operator";
        private const string OperatorAnd = "and";
        private const string OperatorOr = "or";

		private OperatorValue _eOperator;

		internal ContentConditionCollection()
		{
			// Or holds until Load or the Operator setter changes it.
			_eOperator = OperatorValue.Or;
		}
		
        /// <summary>
		/// Indicates how conditions should be combined when the content is generated.
		/// </summary>
		public OperatorValue Operator
		{
			get { return _eOperator; }
			set { _eOperator = value; }
		}

		/// <summary>Returns the prefix to be used.</summary>
        public string Prefix
        {
            get 
            { 
                // Any operator other than And yields "or".
                if (Operator == OperatorValue.And)
                {
                    return OperatorAnd;
                }
                else
                {
                    return OperatorOr;
                }
            }
        }
		
		/// <summary>Indexer to get the ContentCondition at specified index.</summary>
		public ContentCondition this[int index]
		{
			get
            { 
                return (ContentCondition) List[index];
            }
		    set
            { 
                List[index] = value;
            }
		}
		
		/// <summary>
		/// Add a ContentCondition to the collection.
		/// </summary>
		public int Add(ContentCondition value)
		{
			List.Add(value);
			// Returns the count after adding, which is one more than the new item's position,
			// unlike IList.Add, which returns the position.
			return Count;
		}


	    internal bool Load(XmlNode node)
        {
            XmlElement parent = node as XmlElement;
			if (parent == null)
			{
				return false;
            }

            // The operator becomes And only for an exact lowercase "and"; a missing or differently
            // cased value falls back to Or. bRet is never set to false, so any element input
            // returns true.
            bool bRet = true;
			
			// Load content-wide settings.
			_eOperator = parent.GetAttribute(OperatorAttribute) == OperatorAnd ? OperatorValue.And : OperatorValue.Or;

			// Process all children.
            foreach (XmlNode child in parent.ChildNodes)
            {
                XmlElement oElem = child as XmlElement;
                if (oElem == null)
                {
                    continue;
                }

                // An exception while reading one element skips only that element, and the
                // remaining children are still read.
                try
                {
                    // Only elements named Field, compared ignoring case, are read. The type
                    // attribute chooses the condition class, and the condition is added only when
                    // its Load succeeds.
                    if (string.Compare(oElem.Name, "Field", true) == 0)
                    {
                        FieldContentCondition condition = FieldContentCondition.GetFieldContentCondition(
                            oElem.GetAttribute("type"));

                        if (condition.Load(oElem))
                        {
                            List.Add(condition);
                        }
                    }
				}
				catch (Exception)
				{
				} 
			}

            return bRet;
		}


	    internal void Save(XmlElement parent) 
		{
			// <Conditions>
            XmlElement conditions = parent.OwnerDocument.CreateElement(ConditionsElement); 
			// Writes the same lowercase values that Load compares against, so the operator
			// survives a round trip.
			conditions.SetAttribute(OperatorAttribute, Operator == OperatorValue.And ? OperatorAnd : OperatorOr); 

			foreach (ContentCondition c in List)
			{
				c.Save(conditions);
			}

	        parent.AppendChild(conditions);
		}
	}
}
