using System;
using System.Xml;

using ADODB;

namespace welnoRen.Model
{
	/// <summary>
	/// Condition for a record in a database (receiver and
    /// blacklist) or for an email.
	/// </summary>
    [Serializable]
	public abstract class ColumnCondition : IncomingCondition
    {
        /// <summary>
        /// Name of attributes.
        /// </summary>
        internal const string TypeAttribute = "type";

        /// <summary>
        /// The order of each array below is the order shown in the property editor, and the first
        /// string relation is the default for new conditions.
        /// </summary>
        private static readonly RelationType[] _aStringRelations = new RelationType[] 
            { 
                RelationType.Is, RelationType.IsNot, RelationType.Contains, RelationType.DoesNotContain,
                RelationType.IsNull, RelationType.IsNotNull
            };

        private static readonly RelationType[] _aNumericDateTimeRelations = new RelationType[] 
            {
                RelationType.Is, RelationType.IsNot, RelationType.IsLower, RelationType.IsLowerOrEqual,
                RelationType.IsHigher, RelationType.IsHigherOrEqual,
                RelationType.IsNull, RelationType.IsNotNull
            };
        private static readonly RelationType[] _aBooleanRelations = new RelationType[] 
            { RelationType.Is, RelationType.IsNull, RelationType.IsNotNull };

        /// <summary>
        /// Unsupported types can only test for null, so no value is ever needed.
        /// </summary>
        private static readonly RelationType[] _aInvalidRelations = new RelationType[] 
            { RelationType.IsNull, RelationType.IsNotNull };

        /// <summary>
        /// These shared instances are templates; callers that change one change it for every
        /// condition that reads this array.
        /// </summary>
        private static readonly FieldValue[] _aStringValues = new FieldValue[] 
            { 
                new StringConstantValue(null), new HeaderFieldValue(string.Empty), 
                new BodyFieldValue(string.Empty),
                new DynamicValue(DynamicValueType.FromEmail), new DynamicValue(DynamicValueType.FromFirstName),
                new DynamicValue(DynamicValueType.FromLastName), new DynamicValue(DynamicValueType.FromFullName),
                new DynamicValue(DynamicValueType.SubjectEmail), new DynamicValue(DynamicValueType.BodyEmail),
                new DynamicValue(DynamicValueType.DsnAction), new DynamicValue(DynamicValueType.DsnRecipient),
                new DynamicValue(DynamicValueType.DsnStatus), new DynamicValue(DynamicValueType.DsnDiagnostic),
                new DynamicValue(DynamicValueType.ProjectName)
            };

        private static readonly FieldValue[] _aNumericValues = new FieldValue[] 
            { 
                new NumericConstantValue(0d), new HeaderFieldValue(string.Empty), 
                new BodyFieldValue(string.Empty) 
            };
        private static readonly FieldValue[] _aDateTimeValues = new FieldValue[]
            {
                new DateTimeConstantValue(DateTime.MinValue), new HeaderFieldValue(string.Empty),
                new BodyFieldValue(string.Empty), new DynamicValue(DynamicValueType.ReceivedDate)
            };
        private static readonly FieldValue[] _aBooleanValues = new FieldValue[] 
            { 
                new BooleanConstantValue(false), new HeaderFieldValue(string.Empty), 
                new BodyFieldValue(string.Empty)
            };
        
        /// <summary>
        /// Constant for ResX
        /// </summary>
        protected const string ResourceConditionSentence = "FieldContentConditionSentenceFmt";

        /// <summary>
        /// Value used to test.
        /// </summary>
        protected FieldValue _oValue;

        /// <summary>
        /// Type of the field.
        /// </summary>
        protected FieldType _oType;

        /// <summary>
        /// Relation used to compare.
        /// </summary>
        protected Relation _oRelation;

        /// <summary>
        /// Name of the field.
        /// </summary>
        protected string _sFieldName;

        #region Get support info
        /// <summary>
        /// Gets a new condition formatted depending on the welnoren type.
        /// </summary>
        /// <param name="type">The type of the field.</param>
        /// <returns>One of the columncondition object matching the corresponding type.</returns>
        public static ColumnCondition GetColumnCondition(FieldType type)
        {
            // This switch must stay in step with the one in the string overload, so both paths
            // build the same subclass for a given type.
            switch (type.DataType)
            {
                case EditDataType.String:
                case EditDataType.Memo:
                    return new StringColumnCondition();

                case EditDataType.Numeric:
                    return new NumericColumnCondition(type);

                case EditDataType.Boolean:
                    return new BooleanColumnCondition();

                case EditDataType.Date:
                case EditDataType.Time:
                    return new DateTimeColumnCondition();

                default:
                    return new InvalidColumnCondition();
            }
        }

        /// <summary>
        /// Gets a new condition formatted depending on the type.
        /// </summary>
        /// <param name="welnorenType">One of the <see cref="FieldType.WelnorenType"/>.</param>
        /// <returns>One of the columncondition object matching the corresponding type.</returns>
        public static ColumnCondition GetColumnCondition(string welnorenType)
        {
            // The string is first parsed into a FieldType, so the mapping below matches the
            // FieldType overload.
            FieldType welnorenFieldType = new FieldType(welnorenType);
            switch (welnorenFieldType.DataType)
            {
                case EditDataType.String:
                case EditDataType.Memo:
                    return new StringColumnCondition();

                case EditDataType.Numeric:
                    return new NumericColumnCondition(welnorenFieldType);

                case EditDataType.Boolean:
                    return new BooleanColumnCondition();

                case EditDataType.Date:
                case EditDataType.Time:
                    return new DateTimeColumnCondition();

                default:
                    return new InvalidColumnCondition();
            }
        }

        /// <summary>
        /// Gets the list of supported relations depending on the type.
        /// </summary>
        /// <param name="type">One of the <see cref="EditDataType"/> values.</param>
        /// <returns>An ordered array of relations to shows to the user in the property editor.</returns>
        public static RelationType[] GetSupportedRelations(EditDataType type)
        {
            switch (type)
            {
                case EditDataType.String:
                case EditDataType.Memo:
                    return _aStringRelations;

                case EditDataType.Date:
                case EditDataType.Time:
                case EditDataType.Numeric:
                    return _aNumericDateTimeRelations;

                case EditDataType.Boolean:
                    return _aBooleanRelations;

                default:
                    return _aInvalidRelations;
            }
        }

        /// <summary>
        /// Gets the list of supported values depending on the type.
        /// </summary>
        /// <param name="type">One of the <see cref="EditDataType"/> values.</param>
        /// <returns>An ordered array of valuesto show to the user in the porperty editor.</returns>
        public static FieldValue[] GetSupportedValues(EditDataType type)
        {
                switch (type)
                {
                    case EditDataType.String:
                    case EditDataType.Memo:
                        return _aStringValues;

                    case EditDataType.Numeric:
                        return _aNumericValues;

                    case EditDataType.Date:
                    case EditDataType.Time:
                        return _aDateTimeValues;

                    case EditDataType.Boolean:
                        return _aBooleanValues;

                    default:
                        // Unsupported types offer no values at all, so callers must handle null
                        // here, not an empty array.
                        return null;
                }
        }
        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal ColumnCondition()
        {
            _sFieldName = null;
            // A new condition starts as a string "Is" test against an empty constant.
            _oRelation = new Relation(_aStringRelations[0]);
            _oType = new FieldType(DataTypeEnum.adBSTR);	// String by default
            _oValue = FieldValue.Create("constant:", _oType.WelnorenType);
        }

        internal ColumnCondition(string field, FieldType type, Relation rel, FieldValue val)
        {
            _oType = type;
            _sFieldName = field;
            _oRelation = rel;
            _oValue = val;
        }

		/// <summary>
		/// From <see cref="IncomingCondition.Label"/>
		/// </summary>
		public override string Label
		{
			get { return null; }
		}

        #region Property
        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        public string FieldName
        {
            get { return _sFieldName; }
            set { _sFieldName = value; }
        }

        /// <summary>
        /// Gets or sets the type of the field.
        /// </summary>
        public FieldType Type
        {
            get { return _oType; }
            set { _oType = value; }
        }

        /// <summary>
        /// Gets or sets the value used to test.
        /// </summary>
        public virtual FieldValue Value
        {
            get { return _oValue; }
            set { _oValue = value; }
        }    

        /// <summary>
        /// Gets or setsthe type of the relation.
        /// </summary>
        public virtual Relation Relation
        {
            get { return _oRelation; }
            set  { _oRelation = value; }
        }
        #endregion

        #region Xml Functions
        //IncomingCondition.Load
        internal override bool Load(XmlNode node)
        {
            XmlElement elem = node as XmlElement;
            if (elem == null)
                return false;

            _sFieldName = elem.GetAttribute(NameAttribute);
            _oType = new FieldType(elem.GetAttribute(TypeAttribute));
            _oRelation = new Relation(elem.GetAttribute("relation"));
            // When the relation needs no value, as with IsNull, the previous _oValue is kept
            // rather than cleared.
            if (_oRelation.NeedValue)
                _oValue = FieldValue.Create(elem.GetAttribute(ValueAttribute), elem.GetAttribute(TypeAttribute));

            return true;
        }

        //IncomingCondition.Save
        internal override void Save(XmlElement parent)
        {
            XmlElement elem = parent.OwnerDocument.CreateElement(FieldElement);
            elem.SetAttribute(NameAttribute, FieldName);
            elem.SetAttribute(TypeAttribute, Type.WelnorenType);
            elem.SetAttribute("relation", Relation.StringValue);
            // The value attribute is written only when the relation needs one, matching the check
            // in Load.
            if (this.Relation.NeedValue)
                elem.SetAttribute(ValueAttribute, this.Value.StringValue);
            parent.AppendChild(elem);
        }
        #endregion
    }
}
