using System;
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// Reference a field.
	/// </summary>
    [Serializable]
	public class InvalidColumnCondition : ColumnCondition
	{
        /// <summary>
        /// Internal
        /// </summary>
        internal InvalidColumnCondition(){}

        /// <summary>
        /// Initialise the condition.
        /// </summary>
        /// <param name="field">The name of the field.</param>
        /// <param name="type">The current type of the field.</param>
        /// <param name="relation">How the value must be compared.</param>        
        public InvalidColumnCondition(string field, FieldType type, Relation relation)
            :base(field, type, relation, null){ }

        /// <summary>
        /// Always null; a value set is ignored.
        /// </summary>
        public override FieldValue Value
        {
            // The setter discards its input so that Value always stays null for an unsupported
            // type.
            set
            {
               
            }
            get
            {
                return null;
            }            
        }        

        /// <summary>
        /// From <see cref="object.ToString"/>.
        /// </summary>
        /// <returns>A string describing the condition.</returns>
        public override string ToString()
        {
            return string.Format(Resource.GetString(ResourceConditionSentence),
                FieldName, Relation, null, null);
        }

        internal override bool Load(XmlNode node)
        {
            XmlElement elem = node as XmlElement;
            if (elem == null)
                return false;

            // Any exception thrown while parsing the type or relation is turned into a false
            // return, unlike the base Load.
            bool ret = true;
            try
            {
                _sFieldName = elem.GetAttribute(NameAttribute);
                _oType = new FieldType(elem.GetAttribute(TypeAttribute));
                // No value attribute is read, since the only relations allowed here are IsNull and
                // IsNotNull.
                _oRelation = new Relation(elem.GetAttribute("relation"));
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        internal override void Save(XmlElement parent)
        {
            XmlElement elem = parent.OwnerDocument.CreateElement(FieldElement);
            elem.SetAttribute(NameAttribute, FieldName);
            elem.SetAttribute(TypeAttribute, Type.WelnorenType);
            elem.SetAttribute("relation", Relation.StringValue);
            // No value attribute is written, matching Load.
            parent.AppendChild(elem);
        }
    }
}
