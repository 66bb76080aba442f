using System;
using System.Xml;
using welnoRen.Resources;
using System.Collections;

namespace welnoRen.Model
{
	/// <summary>
	/// ScheduleCondition to incoming conditions.
	/// </summary>
	[Serializable]
	public class ScheduleCondition : IncomingCondition
	{
		#region "Attributes"
		protected const string DataAttribute = "data";
		protected BitArray _oSchedule;
		/// <summary>
		/// Bit count used when no schedule has been set; Save writes Length / 8 whole bytes, 42
		/// bytes for 336 bits.
		/// </summary>
		protected const int MaxLength = 336;
		#endregion

		public BitArray Schedule
		{
			get
			{
				if (_oSchedule == null)
					_oSchedule = new BitArray(MaxLength, false);
				return _oSchedule;
			}
			set { _oSchedule = value; }
		}

		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondSchedule"); }
		}

		internal override bool Load(XmlNode node)
		{
			XmlElement element = node as XmlElement;

			if (element == null)
				return false;

			string data = element.GetAttribute(DataAttribute);

			// The loaded array has eight bits per decoded byte, so its length follows the stored
			// data rather than MaxLength.
			Schedule = new BitArray(Convert.FromBase64String(data));

			return true;
		}

		internal override void Save(XmlElement parent)
		{
			XmlElement element = parent.OwnerDocument.CreateElement(ScheduleElement);

			element.SetAttribute(DataAttribute, Convert.ToBase64String(GetBits(Schedule)));
			parent.AppendChild(element);
		}

		public override string ToString()
		{
			return Resource.GetString("IncCondSchedule");
		}

		#region "Helpers"
		/// <summary>
		/// Get a byte array out of a BitArray.
		/// </summary>
		/// <param name="bitArray">BitArray from which we want the
		/// bit values.</param>
		/// <returns>Byte bit (chunk) values.</returns>
		protected static byte[] GetBits(BitArray bitArray)
		{
			// The byte count is rounded down, so an array length that is not a multiple of eight
			// would not fit when copied.
			Array byteArray = Array.CreateInstance(typeof(byte), (int)Math.Floor((double)bitArray.Length / 8));
			bitArray.CopyTo(byteArray, 0);
			return (byte[])byteArray;
		}

		#endregion
	}
}
