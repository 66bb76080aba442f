/*
 * Matches messages on two S/MIME flags, signed and encrypted. The flags are stored as yes/no
 * attributes on one XML element. ToString picks one of four localized descriptions from the pair.
 */
using System;
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// SMimeCondition to incoming conditions.
	/// </summary>
	[Serializable]
	public class SMimeCondition : IncomingCondition
	{
		#region "Attributes"
		private const string SignedAttribute = "signed";
		private const string EncryptedAttribute = "encrypted";
		private bool _bSigned;
		private bool _bEncrypted;
		#endregion

		#region "Implementation"

		public bool Signed
		{
			get { return _bSigned; }
			set { _bSigned = value; }
		}

		public bool Encrypted
		{
			get { return _bEncrypted; }
			set { _bEncrypted = value; }
		}

		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondSMime"); }
		}

		internal override bool Load(XmlNode node)
		{
			XmlElement element = node as XmlElement;

			if (element == null)
				return false;

			// Only an exact YesAttributeValue sets a flag. A missing or different attribute value
			// loads as false.
			Signed = (element.GetAttribute(SignedAttribute) == YesAttributeValue);
			Encrypted = (element.GetAttribute(EncryptedAttribute) == YesAttributeValue);
			return true;
		}

		internal override void Save(XmlElement parent)
		{
			XmlElement element = parent.OwnerDocument.CreateElement(SMimeElement);

			element.SetAttribute(SignedAttribute, Signed ? YesAttributeValue : NoAttributeValue);
			element.SetAttribute(EncryptedAttribute, Encrypted ? YesAttributeValue : NoAttributeValue);
			parent.AppendChild(element);
		}

		public override string ToString()
		{
			// Four cases: neither flag set, both set, encrypted only (not signed), and signed
			// only, which is the fall-through.
			if (!Signed && !Encrypted)
				return Resource.GetString("IncCondSMimeNor");
			else if (Signed && Encrypted)
				return Resource.GetString("IncCondSMimeBoth");
			else if (!Signed)
				return Resource.GetString("IncCondSMimeEncryptedOnly");

			return Resource.GetString("IncCondSMimeSignedOnly");
		}

		#endregion

	}
}
