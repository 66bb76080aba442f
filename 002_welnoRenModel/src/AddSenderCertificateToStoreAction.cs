namespace welnoRen.Model {

	using System;
	using System.Data;
	using System.Xml;
	using welnoRen.Model.Exceptions;

	/// <summary>
	/// Azione utilizzata per inserire il certificato del mittente all'interno dello store.
	/// </summary>
	[Serializable]
	public class AddSenderCertificateToStoreAction : IncomingRuleAction {

		/// <summary>
		/// Etichetta rappresentativa dell'azione.
		/// </summary>
		public override string Label {
			get { return Resources.Resource.GetString("OptIncActAddSenderCertificate"); }
		}

		/// <summary>
		/// Specifica se l'azione può essere editata.
		/// </summary>
		public override bool Editable { get { return false; } }

		/// <summary>
		/// Attributo per indicare l'uso dello store predefinito del server.
		/// </summary>
		protected string UseDefaultAttribute = "UseDefaultServerStore";

		/// <summary>
		/// The element carries no data to read; only its presence as an element matters.
		/// </summary>
		internal override bool Load(XmlNode node) {
			// non c'è nulla, quindi 
			if (!(node is XmlElement)) return false;

			return true;
		}

		internal override void Save(XmlElement parent) {
			XmlElement oAction = parent.OwnerDocument.CreateElement(AddSenderCertificateToStoreElement);
			// The attribute is always written as "1" and is not read back by Load.
			oAction.SetAttribute(this.UseDefaultAttribute, "1");
			parent.AppendChild(oAction);
		}

		/// <summary>
		/// Stringa rappresentativa dell'azione.
		/// </summary>
		public override string ToString() {
			return Resources.Resource.GetString("OptIncActAddSender");
		}
	}
}
