/*
 * Models a condition that tests one field of a list against a relation and, when needed, a value,
 * and stores it as a Field XML element. A factory turns a type name or edit data type into the
 * matching subclass. A static lookup gives the relation types each data type supports. Conditions
 * from the factories start empty and are filled by Load, while Save writes the list, name, type
 * and relation attributes and writes the value only when the relation needs one. The invalid-type
 * subclass never holds or writes a value.
 */
using System;
using System.Xml;

namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for FieldContentCondition.
	/// </summary>
	[Serializable()]
	public abstract class FieldContentCondition : ContentCondition
	{
		/// <summary>
		/// Element and attribute names shared by Load and Save so that a saved condition reads back
		/// unchanged; TypeAttribute is also used by FieldType.Save.
		/// </summary>
		internal const string FieldElement = "Field";
		internal const string TypeAttribute = "type";

		protected const string ListAttribute = "list";
		protected const string NameAttribute = "name";
		protected const string ValueAttribute = "value";
		protected const string ResourceConditionSentence = "FieldContentConditionSentenceFmt";

		/// <summary>
		/// Relation sets returned by GetSupportedRelations. Each array is one shared static
		/// instance, so changing an element through a returned reference changes it for every later
		/// caller.
		/// </summary>
		private static readonly RelationType[] _aStringRelations =
			{
				RelationType.Is, RelationType.IsNot,
				RelationType.BeginsWith, RelationType.EndsWith, RelationType.Contains, RelationType.DoesNotContain,
				RelationType.Matches, RelationType.DoesNotMatch,
				RelationType.IsEmpty, RelationType.IsNotEmpty
			};

		private static readonly RelationType[] _aNumericDateTimeRelations =
			{
				RelationType.Is, RelationType.IsNot,
				RelationType.IsLower, RelationType.IsLowerOrEqual,
				RelationType.IsHigherOrEqual, RelationType.IsHigher,
				RelationType.IsEmpty, RelationType.IsNotEmpty
			};

		private static readonly RelationType[] _aBooleanRelations =
			{
				RelationType.Is, RelationType.IsNot,
				RelationType.IsEmpty, RelationType.IsNotEmpty
			};

		/// <summary>
		/// Fallback for any type without its own set: only emptiness tests, which need no value to
		/// compare against.
		/// </summary>
		private static readonly RelationType[] _aInvalidRelations =
			{
				RelationType.IsEmpty, RelationType.IsNotEmpty
			};

		/// <summary>
		/// State filled by the five-argument constructor or by Load; _oValue stays null when the
		/// relation needs no value.
		/// </summary>
		protected FieldValue _oValue;
		protected FieldType _oType;
		protected Relation _oRelation;	
		protected string _sFieldName;
		protected string _sListName;

		/// <summary>
		/// Used by the factory methods; the result is meant to be filled by Load before it is read.
		/// </summary>
		internal FieldContentCondition()
			: base()
		{
		}

		internal FieldContentCondition(string list, string field, FieldType type, Relation rel, FieldValue val)
		{
			_oType = type;
			_sListName = list;
			_sFieldName = field;
			_oRelation = rel;
			_oValue = val;
		}

		#region Properties

		public string ListName
		{
			get {return _sListName;}
			set {_sListName = value;}
		}

		public string FieldName
		{
			get {return _sFieldName;}
			set {_sFieldName = value;}
		}

		public FieldType Type
		{
			get {return _oType;}
			set {_oType = value;}
		}

		public virtual FieldValue Value
		{
			get {return _oValue;}
			set {_oValue = value;}
		}

		public virtual Relation Relation
		{
			get {return _oRelation;}
			set {_oRelation = value;}
		}



		#endregion Properties

		#region Public Methods

		/// <summary>
		/// Maps an edit data type to its allowed relation types, for example Memo to the string set
		/// and Time to the numeric and date set; any value not listed gets only IsEmpty and
		/// IsNotEmpty.
		/// </summary>
		public static RelationType[] GetSupportedRelations(EditDataType type)
		{
			switch (type)
			{
				case EditDataType.String:
				case EditDataType.Memo:
					return _aStringRelations;
				case EditDataType.Numeric:
				case EditDataType.Date:
				case EditDataType.Time:
					return _aNumericDateTimeRelations;
				case EditDataType.Boolean:
					return _aBooleanRelations;
				default:
					return _aInvalidRelations;
			}
		}

		/// <summary>
		/// Parses the stored type name through FieldType and dispatches on its DataType. For
		/// example "Integer" becomes adInteger, which is Numeric and gives a
		/// NumericFieldContentCondition. An unknown name makes the FieldType constructor throw.
		/// </summary>
		public static FieldContentCondition GetFieldContentCondition(string welnorenType)
		{
			FieldType type = new FieldType(welnorenType);
			return GetFieldContentCondition(type.DataType);
		}

		/// <summary>
		/// Date and Time share one subclass, as do String and Memo; Invalid and any unlisted value
		/// give an InvalidFieldContentCondition.
		/// </summary>
		public static FieldContentCondition GetFieldContentCondition(EditDataType type)
		{
			switch (type)
			{
				case EditDataType.String:
				case EditDataType.Memo:
					return new StringFieldContentCondition();
				case EditDataType.Numeric:
					return new NumericFieldContentCondition();
				case EditDataType.Boolean:
					return new BooleanFieldContentCondition();
				case EditDataType.Date:
				case EditDataType.Time:
					return new DateTimeFieldContentCondition();
				case EditDataType.Invalid:
				default:
					return new InvalidFieldContentCondition();
			}
		}

		#endregion Public Methods

		#region Private or Internal Methods

		/// <summary>
		/// Returns false only when the node is not an element; missing attributes come back as
		/// empty strings from GetAttribute and go straight to the FieldType and Relation
		/// constructors.
		/// </summary>
		internal override bool Load(System.Xml.XmlNode node)
		{
			XmlElement elm = node as XmlElement;
			
			if (elm == null)
				return false;
		    
			_sListName	= elm.GetAttribute(ListAttribute);
			_sFieldName = elm.GetAttribute(NameAttribute);
			// The type attribute is parsed here and parsed again below for the value, so both must
			// agree with what Save wrote from Type.WelnorenType.
			_oType		= new FieldType(elm.GetAttribute(TypeAttribute));
			_oRelation	= new Relation(elm.GetAttribute("relation"));

			// When the relation needs no value, _oValue is left as it was, so Load on a fresh
			// instance leaves it null.
			if (_oRelation.NeedValue)
				_oValue = FieldValue.Create(elm.GetAttribute(ValueAttribute), elm.GetAttribute(TypeAttribute));

			return true;
		}

		/// <summary>
		/// Creates the element through the parent's owner document so that it can be appended to
		/// that parent.
		/// </summary>
		internal override void Save(System.Xml.XmlElement parent)
		{
			XmlElement elm = parent.OwnerDocument.CreateElement(FieldContentCondition.FieldElement);
			
			elm.SetAttribute(ListAttribute,		this.ListName);
			elm.SetAttribute(NameAttribute,		this.FieldName);
			elm.SetAttribute(TypeAttribute,		this.Type.WelnorenType);
			elm.SetAttribute("relation",		this.Relation.StringValue);

			// Mirrors Load: a value attribute is written only for relations that need one, so
			// Value may be null otherwise.
			if (this.Relation.NeedValue)
				elm.SetAttribute(ValueAttribute, this.Value.StringValue);

			parent.AppendChild(elm);
		}

		#endregion Private or Internal Methods
	}

	[Serializable()]
	public class StringFieldContentCondition : FieldContentCondition
	{
		internal StringFieldContentCondition()
			: base()
		{
		}

		public StringFieldContentCondition(string list, string field, FieldType type, Relation relation, FieldValue val)
			: base(list, field, type, relation, val)
		{
		}

		public static Relation[] Relations
		{
			get { return Common.StringRelations; }
		}

		/// <summary>
		/// Fills the resource format with the field name, the relation and the value, passing null
		/// for the value when the relation takes none.
		/// </summary>
		public override string ToString()
		{
			return string.Format(Resources.Resource.GetString(ResourceConditionSentence),
				this.FieldName,
				this.Relation,
				this.Relation.NeedValue? this.Value : null);
		}

	}

	[Serializable()]
	public class DateTimeFieldContentCondition : FieldContentCondition
	{
		private static Relation[] _oRelations;

		#region Static Constructor

		/// <summary>
		/// Builds the Relation instances once per class; the Relations property returns this same
		/// array on every call.
		/// </summary>
		static DateTimeFieldContentCondition()
		{
			_oRelations = new Relation[]
				{
					new Relation(RelationType.Is),
					new Relation(RelationType.IsNot),
					new Relation(RelationType.IsLower),
					new Relation(RelationType.IsLowerOrEqual),
					new Relation(RelationType.IsHigherOrEqual),
					new Relation(RelationType.IsHigher),
					new Relation(RelationType.IsEmpty),
					new Relation(RelationType.IsNotEmpty)
				};
		}

		#endregion Static Constructor

		#region Constructor

		internal DateTimeFieldContentCondition()
			: base()
		{
		}

		public DateTimeFieldContentCondition(string list, string field, FieldType type, Relation relation, FieldValue val)
			: base(list, field, type, relation, val)
		{
		}

		#endregion Constructor

		#region Public Methods

		/// <summary>
		/// Passes a fourth null argument, which the format may leave unused.
		/// </summary>
		public override string ToString()
		{
			return string.Format(Resources.Resource.GetString(ResourceConditionSentence),
				this.FieldName,
				this.Relation,
				this.Relation.NeedValue? this.Value : null,
				null);
		}

		#endregion Public Methods

		#region Properties

		
		public static Relation[] Relations
		{
			get { return _oRelations; }
		}

		#endregion Properties
	}

	[Serializable()]
	public class NumericFieldContentCondition : FieldContentCondition
	{
		private static Relation[] _oRelations;

		#region Static Constructor

		static NumericFieldContentCondition()
		{
			_oRelations = new Relation[]
				{
					new Relation(RelationType.Is),
					new Relation(RelationType.IsNot),
					new Relation(RelationType.IsLower),
					new Relation(RelationType.IsLowerOrEqual),
					new Relation(RelationType.IsHigherOrEqual),
					new Relation(RelationType.IsHigher),
					new Relation(RelationType.IsEmpty),
					new Relation(RelationType.IsNotEmpty)
				};
		}

		#endregion Static Constructor

		#region Constructor

		internal NumericFieldContentCondition()
			: base()
		{
		}

		public NumericFieldContentCondition(string list, string field, FieldType type, Relation relation, FieldValue val)
			: base(list, field, type, relation, val)
		{
		}

		#endregion Constructor

		#region Public Methods

		public override string ToString()
		{
			return string.Format(Resources.Resource.GetString(ResourceConditionSentence),
				this.FieldName,
				this.Relation,
				this.Relation.NeedValue? this.Value : null,
				null);
		}

		#endregion Public Methods

		#region Properties

		public static Relation[] Relations
		{
			get { return _oRelations; }
		}

		#endregion Properties
	}

	[Serializable()]
	public class BooleanFieldContentCondition : FieldContentCondition
	{
		private static Relation[] _oRelations;

		#region Static Constructor

		static BooleanFieldContentCondition()
		{
			_oRelations = new Relation[]
				{
					new Relation(RelationType.Is),
					new Relation(RelationType.IsEmpty),
					new Relation(RelationType.IsNotEmpty)
				};
		}

		#endregion Static Constructor

		#region Constructor

		internal BooleanFieldContentCondition()
			: base()
		{
		}

		public BooleanFieldContentCondition(string list, string field, FieldType type, Relation relation, FieldValue val)
			: base(list, field, type, relation, val)
		{
		}

		#endregion Constructor

		#region Public Methods

		public override string ToString()
		{
			return string.Format(Resources.Resource.GetString(ResourceConditionSentence),
				this.FieldName,
				this.Relation,
				this.Relation.NeedValue? this.Value : null,
				null);
		}

		#endregion Public Methods

		#region Properties

		public static Relation[] Relations
		{
			get { return _oRelations; }
		}

		#endregion Properties
	}

	[Serializable()]
	public class InvalidFieldContentCondition : FieldContentCondition
	{
		
		private static Relation[] _oRelations;

		#region Static Constructor

		static InvalidFieldContentCondition()
		{
			_oRelations = new Relation[]
				{
					new Relation(RelationType.IsEmpty),
					new Relation(RelationType.IsNotEmpty)
				};
		}


		#endregion Static Constructor

		#region Constructor

		internal InvalidFieldContentCondition()
			: base()
		{
		}

		/// <summary>
		/// Takes no value argument and passes null to the base, since this subclass never carries a
		/// value.
		/// </summary>
		public InvalidFieldContentCondition(string list, string field, FieldType type, Relation relation)
			: base(list, field, type, relation, null)
		{
		}

		#endregion Constructor

		#region Public Methods

		public override string ToString()
		{
			return string.Format(Resources.Resource.GetString(ResourceConditionSentence),
				this.FieldName,
				this.Relation,
				null,
				null);
		}

		#endregion Public Methods

		#region Properties

		public static Relation[] Relations
		{
			get { return _oRelations; }
		}

		/// <summary>
		/// Reads always return null and writes are discarded, so any value assigned through this
		/// property is lost.
		/// </summary>
		public override FieldValue Value
		{
			get { return null; }
			set {   }
		}

		#endregion Properties

		#region Overridden Methods

		/// <summary>
		/// Unlike the base, catches exceptions from parsing the type or relation and returns false.
		/// Fields assigned before the failing step keep their new values, and no value attribute is
		/// read.
		/// </summary>
		internal override bool Load(System.Xml.XmlNode node)
		{
			XmlElement elm = node as XmlElement;
			
			if (elm == null)
				return false;
		    
			bool bret = true;

			try
			{			
				_sListName	= elm.GetAttribute(ListAttribute);
				_sFieldName = elm.GetAttribute(NameAttribute);
				_oType		= new FieldType(elm.GetAttribute(TypeAttribute));
				_oRelation	= new Relation(elm.GetAttribute("relation"));
			}
			catch(Exception)
			{
				bret = false;
			}

			return bret;
		}

		/// <summary>
		/// Writes the same attributes as the base Save but never a value attribute.
		/// </summary>
		internal override void Save(System.Xml.XmlElement parent)
		{
			XmlElement elm = parent.OwnerDocument.CreateElement(FieldContentCondition.FieldElement);
			
			elm.SetAttribute(ListAttribute,		this.ListName);
			elm.SetAttribute(NameAttribute,		this.FieldName);
			elm.SetAttribute(TypeAttribute,		this.Type.WelnorenType);
			elm.SetAttribute("relation",		this.Relation.StringValue);

			parent.AppendChild(elm);
		}

		#endregion Overridden Methods
	}

}
