using System;
using System.Xml;
using welnoRen.Resources;
using ActivePlus;
using ActivePlus.Text;

namespace welnoRen.Model
{
	/// <summary>
	/// SizeCondition to incoming conditions.
	/// </summary>
	[Serializable]
	public class SizeCondition : IncomingCondition
	{
		protected const string MinSizeAttribute = "min";
		protected const string MaxSizeAttribute = "max";
		/// <summary>
		/// These unit words are written to XML and must stay equal to what GetType(string) accepts.
		/// </summary>
		protected const string ByteValue = "Bytes";
		protected const string KiloByteValue = "KB";
		protected const string MegaByteValue = "MB";
		protected static Relation[] _oRelations;
		private long _lSize;
		private ByteType _eType;
		private Relation _oRelation;


		/// <summary>
		/// Initialize the SizeCondition objects.
		/// </summary>
		static SizeCondition()
		{
			_oRelations = new Relation[2]
				{
					new Relation(RelationType.IsLowerOrEqual),
					new Relation(RelationType.IsHigherOrEqual)
				};
		}

		/// <summary>
		/// Initialize a new SizeCondition object.
		/// </summary>
		public SizeCondition()
		{
			_oRelation = _oRelations[0];
		}

		/// <summary>
		/// Gets or sets the Size for this condition.
		/// </summary>
		public long Size
		{
			get { return _lSize; }
			set { _lSize = value; }
		}

		/// <summary>
		/// Gets or sets the size type for this condition.
		/// This property affects the string returned by the ToString
		/// method.
		/// </summary>
		public ByteType Type
		{
			get { return _eType; }
			set { _eType = value; }
		}

		/// <summary>
		/// Gets or sets the relation for this Condition.
		/// </summary>
		public Relation Relation
		{
			get { return _oRelation; }
			set { _oRelation = value; }
		}

		/// <summary>
		/// Gets the available relations.
		/// </summary>
		public Relation[] Relations
		{
			get { return _oRelations; }
		}

		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondSize"); }
		}

		/// <summary>
		/// Load data from node.
		/// </summary>
		/// <param name="node"></param>
		internal override bool Load(XmlNode node)
		{
			XmlElement element = node as XmlElement;

			if (element == null)
				return false;

			string minSize = element.GetAttribute(MinSizeAttribute);
			string maxSize = element.GetAttribute(MaxSizeAttribute);
			// A present min attribute means at least this size; otherwise the max attribute is
			// read as at most this size.
			if (!minSize.Equals(String.Empty))
			{
				Relation = new Relation(RelationType.IsHigherOrEqual);
				Type = GetType(minSize);
				Size = GetSize(minSize);
			}
			else
			{
				Relation = new Relation(RelationType.IsLowerOrEqual);
				Type = GetType(maxSize);
				Size = GetSize(maxSize);
			}
			return true;
		}

		/// <summary>
		/// Save data to node.
		/// </summary>
		/// <param name="parent"></param>
		internal override void Save(System.Xml.XmlElement parent)
		{
			XmlElement element = parent.OwnerDocument.CreateElement(SizeElement);

			// Any relation other than these two writes neither attribute, and Load then reads it
			// as IsLowerOrEqual with size -1.
			if (Relation.Type == RelationType.IsHigherOrEqual)
			{
				element.SetAttribute(MinSizeAttribute, Size.ToString() + " " + GetType(Type));
			}
			if (Relation.Type == RelationType.IsLowerOrEqual)
			{
				element.SetAttribute(MaxSizeAttribute, Size.ToString() + " " + GetType(Type));
			}
			parent.AppendChild(element);
		}

		public override string ToString()
		{
			if (Relation == null)
				return null;

			string size;

			// A size of -1 or lower, which GetSize returns for text without a unit, shows no size
			// text at all.
			size = (Size <= -1) ? String.Empty : Size.ToString() + " " + GetStringType(Type);
			return String.Format(Resource.GetString("IncCondSizeFmt"), Relation.Text, size);
		}

		/// <summary>
		/// Gets the message type for a specified message ByteType.
		/// </summary>
		/// <param name="e">ByteType from which we want the string.</param>
		/// <returns>Type string.</returns>
		private static string GetStringType(ByteType e)
		{
			switch (e)
			{
				case ByteType.KiloByte:
					return Resource.GetString("IncCondSizeKiloBytes");
				case ByteType.MegaByte:
					return Resource.GetString("IncCondSizeMegaBytes");
				default:
					return Resource.GetString("IncCondSizeBytes");
			}
		}

		/// <summary>
		/// Gets the SizeCondition ByteType object based on the passed in byte type string.
		/// </summary>
		/// <param name="s">Byte type string.</param>
		/// <returns>ByteType object.</returns>
		private static ByteType GetType(string s)
		{
			if (s == null)
				return ByteType.Byte;

			// Only the text after the last space is the unit; for example "10 KB" gives "KB", and
			// an unknown unit means bytes.
			int pos = s.LastIndexOf(' ');
			if (pos > -1)
				s = s.Substring(pos + 1);

			switch (s)
			{
				case KiloByteValue:
					return ByteType.KiloByte;
				case MegaByteValue:
					return ByteType.MegaByte;
				default:
					return ByteType.Byte;
			}
		}

		/// <summary>
		/// Get an string representing a cardinal constant that identifies the byte
		/// type.
		/// </summary>
		/// <param name="e">The byte type.</param>
		/// <returns>String value representing byte type.</returns>
		private static string GetType(ByteType e)
		{
			switch (e)
			{
				case ByteType.KiloByte:
					return KiloByteValue;
				case ByteType.MegaByte:
					return MegaByteValue;
				default:
					return ByteValue;
			}
		}

		/// <summary>
		/// Parse the size from the Properties string provided.
		/// </summary>
		/// <param name="s">Properties string from which the size should
		/// be obtained.</param>
		/// <returns>Size found in the Properties string or -1.</returns>
		private static long GetSize(string s)
		{
			// The number must be followed by a space and a unit; "10 KB" gives 10, while "10"
			// alone gives -1. A non-numeric first part makes Int64.Parse throw.
			string[] arParams = s.Split(' ');
			if (arParams.Length > 1)
				return Int64.Parse(arParams[0]);
			else
				return -1;
		}
	}
}
