/*
 * A condition with no data that marks a request to unsubscribe. Load accepts any node without
 * reading it, and Save writes an empty element, so only the element's presence is stored.
 */
using System;
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// Unsubscribe condition - if present, this is a request to unsubscribe.
	/// </summary>
	[Serializable]
	public class UnsubscribeCondition : IncomingCondition
	{
		#region Implementation

		internal override bool Load(System.Xml.XmlNode node)
		{
			return true;
		}

		internal override void Save(XmlElement parent)
		{
			parent.AppendChild(parent.OwnerDocument.CreateElement(UnsubscribeElement));
		}

		public override string ToString()
		{
			return  Resource.GetString("IncCondUnsubscribe");
		}

		public override string Label
		{
			get { return  Resource.GetString("IncCondUnsubscribeLbl"); }
		}

		public override bool Editable
		{
			// Always false; the condition has no settings to change.
			get { return false; }
		}
		#endregion
	}
}
