/*
 * Describes a field's data type in three linked forms: the ADO DataTypeEnum, the model's edit
 * category and a CLR type, plus a short stored name. Each constructor settles the ADO type first
 * and derives the other forms from it through the static mapping methods, so all forms stay
 * consistent. The stored name is the ADO enum name without its "ad" prefix, except that "DateTime"
 * is accepted as input for adDate. Save writes that name as the type attribute that
 * FieldContentCondition reads back.
 */
using System;
using System.Xml;
using ADODB;
using DataTypeEnum = ADODB.DataTypeEnum;

namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for FieldType.
	/// </summary>
	[Serializable]
	public class FieldType
	{

		/// <summary>
		/// Groups ADO types into the edit categories that decide which condition subclass and
		/// relations apply; any type not listed, such as adGUID, becomes Invalid.
		/// </summary>
		private static EditDataType GetEditDataTypeFromAdoType(DataTypeEnum adoType)
		{
			switch (adoType)
			{
				case DataTypeEnum.adBoolean:
					return EditDataType.Boolean;
				case DataTypeEnum.adCurrency:
				case DataTypeEnum.adDouble:
				// adDecimal and adNumeric are listed here as well, matching
				// GetClrTypeFromAdoType, which maps them to decimal.
				case DataTypeEnum.adDecimal:
				case DataTypeEnum.adNumeric:
				case DataTypeEnum.adVarNumeric:
				case DataTypeEnum.adTinyInt:
				case DataTypeEnum.adSingle:
				case DataTypeEnum.adSmallInt:
				case DataTypeEnum.adInteger:
				case DataTypeEnum.adUnsignedTinyInt:
				case DataTypeEnum.adUnsignedSmallInt:
				case DataTypeEnum.adUnsignedInt:
				case DataTypeEnum.adBigInt:
				case DataTypeEnum.adUnsignedBigInt:
					return EditDataType.Numeric;
				case DataTypeEnum.adDate:
				case DataTypeEnum.adDBTimeStamp:
				case DataTypeEnum.adDBDate:
					return EditDataType.Date;
				case DataTypeEnum.adDBTime:
					return EditDataType.Time;
				case DataTypeEnum.adChar:
				case DataTypeEnum.adWChar:
				case DataTypeEnum.adVarChar:
				case DataTypeEnum.adVarWChar:
				case DataTypeEnum.adBSTR:
				case DataTypeEnum.adLongVarChar:
					return EditDataType.String;
				// Only the long wide-character type is Memo; adLongVarChar is grouped with the
				// other strings.
				case DataTypeEnum.adLongVarWChar:
					return EditDataType.Memo;
				default:
					return EditDataType.Invalid;
			}
		}

		/// <summary>
		/// Gives the CLR type for values of an ADO type; anything not listed maps to object.
		/// </summary>
		private static Type GetClrTypeFromAdoType(DataTypeEnum adoType)
		{
			Type clrType;

			switch (adoType)
			{

				case DataTypeEnum.adBoolean:
					clrType = typeof(bool);
					break;
				case DataTypeEnum.adTinyInt:
					clrType = typeof(SByte);
					break;
				case DataTypeEnum.adSmallInt:
					clrType = typeof(Int16);
					break;
				case DataTypeEnum.adInteger:
					clrType = typeof(Int32);
					break;
				case DataTypeEnum.adBigInt:
					clrType = typeof(Int64);
					break;
				case DataTypeEnum.adUnsignedTinyInt:
					clrType = typeof(Int16);
					break;
				case DataTypeEnum.adUnsignedSmallInt:
					clrType = typeof(UInt16);
					break;
				case DataTypeEnum.adError:
				case DataTypeEnum.adUnsignedInt:
					clrType = typeof(UInt32);
					break;
				case DataTypeEnum.adUnsignedBigInt:
					clrType = typeof (UInt64);
					break;
				case DataTypeEnum.adSingle:
					clrType = typeof(Single);
					break;
				case DataTypeEnum.adDouble:
					clrType = typeof(Double);
					break;
				case DataTypeEnum.adChar:
				case DataTypeEnum.adWChar:
				case DataTypeEnum.adVarChar:
				case DataTypeEnum.adVarWChar:
				case DataTypeEnum.adBSTR:
				case DataTypeEnum.adLongVarWChar:
				case DataTypeEnum.adLongVarChar:
					clrType = typeof(string);
					break;
				case DataTypeEnum.adDecimal:
				case DataTypeEnum.adCurrency:
				case DataTypeEnum.adNumeric:
					clrType = typeof(decimal);
					break;
				case DataTypeEnum.adDate:
				case DataTypeEnum.adFileTime:
				case DataTypeEnum.adDBTime:
				case DataTypeEnum.adDBTimeStamp:
				case DataTypeEnum.adDBDate:
					clrType = typeof(DateTime);
					break;
				case DataTypeEnum.adArray:
					clrType = typeof(Array);
					break;
				case DataTypeEnum.adLongVarBinary:
					clrType = typeof(Byte[]);
					break;
				case DataTypeEnum.adGUID:
					clrType = typeof(Guid);
					break;
				default:
					clrType = typeof(object);
					break;
			}

			return clrType;
		}

		/// <summary>
		/// Reverse lookup by exact type equality; types not listed, and object itself, fall back to
		/// adIUnknown, which the two forward mappings turn into Invalid and object.
		/// </summary>
		private static DataTypeEnum GetAdoTypeFromClrType(Type  type)
		{
			DataTypeEnum retAdoType = DataTypeEnum.adIUnknown;

			if (type == typeof(bool))
				retAdoType = DataTypeEnum.adBoolean;
			else if (type == typeof(sbyte))
				retAdoType = DataTypeEnum.adTinyInt;
			else if (type == typeof(short))
				retAdoType = DataTypeEnum.adSmallInt;
			else if (type == typeof(int))
				retAdoType = DataTypeEnum.adInteger;
			else if (type == typeof(long))
				retAdoType = DataTypeEnum.adBigInt;
			else if (type == typeof(byte))
				retAdoType = DataTypeEnum.adUnsignedTinyInt;
			else if (type == typeof(ushort))
				retAdoType = DataTypeEnum.adUnsignedSmallInt;
			else if (type == typeof(uint))
				retAdoType = DataTypeEnum.adUnsignedInt;
			else if (type == typeof(ulong))
				retAdoType = DataTypeEnum.adUnsignedBigInt;
			else if (type == typeof(float))
				retAdoType = DataTypeEnum.adSingle;
			else if (type == typeof (double))
				retAdoType = DataTypeEnum.adDouble;
			else if (type == typeof(string))
				retAdoType = DataTypeEnum.adVarChar;
			else if (type == typeof (decimal))
				retAdoType = DataTypeEnum.adNumeric;
			else if (type == typeof (DateTime))
				retAdoType = DataTypeEnum.adDate;
			else if (type == typeof (Array))
				retAdoType = DataTypeEnum.adArray;
			else if (type == typeof (Byte[]))
				retAdoType = DataTypeEnum.adLongVarBinary;
			else if (type == typeof (Guid))
				retAdoType = DataTypeEnum.adGUID;
			else if (type == typeof(object))
				retAdoType = DataTypeEnum.adIUnknown;

			return retAdoType; ;
		}

		#region Private Variables

		private readonly string	_welnoRenType;
		private readonly EditDataType _editDataType;
		private readonly DataTypeEnum	_adoType;
		private readonly Type _clrType;

		#endregion Private Variables

		#region Constructors

		/// <summary>
		/// Derives all four forms from the ADO type.
		/// </summary>
		internal FieldType(DataTypeEnum adoType)
		{
			this._adoType		= adoType;
			// Strips the two-character "ad" prefix, so adVarChar is stored as "VarChar", which the
			// string constructor turns back into adVarChar.
			this._welnoRenType		= adoType.ToString().Substring(2);
			this._editDataType	= GetEditDataTypeFromAdoType(adoType);
			this._clrType		= GetClrTypeFromAdoType(adoType);
		}

		/// <summary>
		/// Adds the "ad" prefix and parses the name case-insensitively, so "varchar" also gives
		/// adVarChar. A name with no matching enum member makes Enum.Parse throw. The given name is
		/// kept as WelnorenType exactly as passed.
		/// </summary>
		public FieldType(string welnoRenType)
		{
			_welnoRenType = welnoRenType;
			// "DateTime" is not an ADO enum name, so it is mapped to adDate here and keeps
			// "DateTime" as its stored name.
			if (welnoRenType == "DateTime")
				_adoType = DataTypeEnum.adDate;
			else
				_adoType = (DataTypeEnum)Enum.Parse(typeof(DataTypeEnum),"ad" + welnoRenType,true);
			_editDataType = GetEditDataTypeFromAdoType(_adoType);
			_clrType = GetClrTypeFromAdoType(_adoType);

		}

		/// <summary>
		/// Goes through the ADO type, so typeof(int) becomes adInteger, stored name "Integer",
		/// category Numeric and CLR type Int32.
		/// </summary>
		public FieldType(Type clrType) : this(GetAdoTypeFromClrType(clrType))
		{
		}

		#endregion Constructors

		#region Public Properties
		
		public DataTypeEnum AdoType
		{
			get { return this._adoType; }
		}

		public string WelnorenType
		{
			get { return _welnoRenType; }
		}

		public EditDataType DataType
		{
			get { return _editDataType; }
		}

		public Type ClrType
		{
			get { return _clrType; }
		}

		#endregion Public Properties

		#region Private Or Internal Methods

		/// <summary>
		/// Appends the type attribute to an existing node rather than creating a new element; the
		/// node must belong to a document so that the attribute can be created.
		/// </summary>
		internal void Save(XmlNode node)
		{
			XmlAttribute typeAttribute = node.OwnerDocument.CreateAttribute(FieldContentCondition.TypeAttribute);
			
			typeAttribute.Value = this.WelnorenType;

			node.Attributes.Append(typeAttribute);
		}

		#endregion Private Or Internal Methods

	}
}
