using System;
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents a filter used on a mailing repository for a given field.
    /// </summary>
    [Serializable]
    public sealed class Filter : ICloneable
    {
        /// <summary>
        /// Element name shared by Load and Save. Load matches it case-insensitively.
        /// </summary>
        internal static readonly string FieldElement = "Field";
        private const string NameAttribute = "name";
        private const string TypeAttribute = "type";
        private const string RelationAttribute = "relation";
        private const string ValueAttribute = "value";

        private string _sName;
        private FieldType _oType;
        private Relation _oRelation;
        private FieldValue _oValue;
        
        /// <summary>
        /// Builds a new instance of welnoRen.Model.Filter.
        /// </summary>
        /// <param name="name">Name of the column this filter should apply to.  Cannot be null or empty.</param>
        /// <param name="type">Value type this column contains.  Cannot be null.</param>
        /// <param name="relation">Relation this column has with value.  Cannot be null.</param>
        /// <param name="val">Value the column needs to be in relation with.  Cannot be null.</param>
        public Filter(string name, FieldType type, Relation relation, FieldValue val)
        {
            // Nothing is validated here. The value is kept only when the relation needs one, so
            // IsNull drops val.
            _sName = name;
            _oType = type;
            _oRelation = relation;
            if (relation.NeedValue)
                _oValue = val;
        }

        /// <summary>
        /// Used before Load. All fields stay null until Load succeeds.
        /// </summary>
        internal Filter()
        {
        }

        /// <summary>
        /// Gets the name of the column this filter is applied to.
        /// </summary>
        public string Name
        {
            get { return _sName; }
        }

        /// <summary>
        /// Gets the value type this filter refers to.
        /// </summary>
        public FieldType Type
        {
            get { return _oType; }
        }

        /// <summary>
        /// Gets the relation that binds the column to its criteria.
        /// </summary>
        public Relation Relation
        {
            get { return _oRelation; }
        }

        /// <summary>
        /// Gets the value to be in relation with.
        /// </summary>
        public FieldValue Value
        {
            get { return _oValue; }
        }

        /// <summary>
        /// Allowed relations per data type. Booleans allow Is but not IsNot.
        /// </summary>
        private static readonly RelationType[] _aStringRelations = new RelationType[] { RelationType.Is, RelationType.IsNot, RelationType.BeginsWith, RelationType.EndsWith
                                                                                      , RelationType.Contains, RelationType.DoesNotContain, RelationType.IsNull, RelationType.IsNotNull, RelationType.IsEmpty, RelationType.IsNotEmpty };
        private static readonly RelationType[] _aNumericRelations = new RelationType[] { RelationType.Is, RelationType.IsNot, RelationType.IsLower, RelationType.IsLowerOrEqual, RelationType.IsHigher, RelationType.IsHigherOrEqual, RelationType.IsNull, RelationType.IsNotNull };
        private static readonly RelationType[] _aDateTimeRelations = new RelationType[] { RelationType.Is, RelationType.IsNot, RelationType.IsLower, RelationType.IsLowerOrEqual, RelationType.IsHigher, RelationType.IsHigherOrEqual, RelationType.IsAnniversary, RelationType.IsNull, RelationType.IsNotNull };
        private static readonly RelationType[] _aBooleanRelations = new RelationType[] { RelationType.Is, RelationType.IsNull, RelationType.IsNotNull };
        /// <summary>
        /// Types without filtering support allow only the null checks.
        /// </summary>
        private static readonly RelationType[] _aInvalidRelations = new RelationType[] { RelationType.IsNull, RelationType.IsNotNull };
        /// <summary>
        /// Gets an array of supported relations for an EditDataType.
        /// </summary>
        /// <param name="type">Data type to obtain supported relation types for.</param>
        /// <returns>An array of supported relation type.</returns>
        public static RelationType[] GetSupportedRelations(EditDataType type)
        {
            switch (type)
            {
                case EditDataType.String: case EditDataType.Memo:
                    return _aStringRelations;
                case EditDataType.Numeric:
                    return _aNumericRelations;
                case EditDataType.Date: case EditDataType.Time:
                    return _aDateTimeRelations;
                case EditDataType.Boolean:
                    return _aBooleanRelations;
                default:
                    return _aInvalidRelations; // no filtering allowed on binary field
            }
        }

        internal bool Load(XmlNode node)
        {
            // Requires a Field element, matched case-insensitively, with name, type and relation
            // attributes. Otherwise Load returns false and changes nothing.
            XmlElement el = node as XmlElement;
            if (el == null || String.Compare(el.Name, FieldElement, true) != 0 || !el.HasAttribute(NameAttribute) || !el.HasAttribute(TypeAttribute) || !el.HasAttribute(RelationAttribute))
                return false;
            _sName = el.GetAttribute(NameAttribute);
            _oType = new FieldType(el.GetAttribute(TypeAttribute));
            _oRelation = new Relation(el.GetAttribute(RelationAttribute));
            // The value is optional. It is read only when the relation needs one, and parsed
            // according to the field's WelnorenType.
            if (el.HasAttribute(ValueAttribute) && _oRelation.NeedValue)
                _oValue = FieldValue.Create(el.GetAttribute(ValueAttribute), _oType.WelnorenType);
            return true;
        }

        internal void Save(XmlElement parent)
        {
            XmlElement field = parent.OwnerDocument.CreateElement(FieldElement);
            field.SetAttribute(NameAttribute, Name);
            field.SetAttribute(TypeAttribute, Type.WelnorenType);
            field.SetAttribute(RelationAttribute, Relation.StringValue);
            // The value attribute is written only when it is present and needed, which matches
            // what Load reads back.
            if (_oValue != null && Relation.NeedValue)
                field.SetAttribute(ValueAttribute, Value.StringValue);
            parent.AppendChild(field);
        }

        #region ICloneable Membres

        /// <summary>
        /// Clones this filter.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Shallow copy: the clone shares the FieldType, Relation and FieldValue instances.
            return new Filter(_sName, _oType, _oRelation, _oValue);
        }

        #endregion

        /// <summary>
        /// Gets a string representation of this filter.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Format arguments: {0} is the name, {1} the relation, and {2} the value, or null when
            // the relation takes no value.
            return string.Format(Resource.GetString("FieldFilterConditionSentenceFmt"), Name, Relation, Relation.NeedValue ? (object)Value : null);
        }
    }
}
