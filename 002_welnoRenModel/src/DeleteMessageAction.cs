namespace welnoRen.Model {

	using System;
	using System.Data;
	using System.Xml;
	using welnoRen.Model.Exceptions;
	using welnoRen.Resources;

	/// <summary>
	/// Azione utilizzata per cancellare un messaggio dalla cartella dei nuovi
	/// di dove viene eliminato.
	/// </summary>
	[Serializable]
	public class DeleteMessageAction : IncomingRuleAction {

		/// <summary>
		/// Etichetta rappresentativa dell'azione.
		/// </summary>
		public override string Label {
			get { return Resource.GetString("OptIncActDeleteMessage"); }
		}

		/// <summary>
		/// Specifica se l'azione può essere editata.
		/// </summary>
		public override bool Editable { get { return false; } }

		/// <summary>
		/// No data is stored for this action; any element loads successfully.
		/// </summary>
		internal override bool Load(XmlNode node) {
			// non c'è nulla, quindi 
			if (!(node is XmlElement)) return false;

			return true;
		}

		/// <summary>
		/// Writes an empty DeleteMessage element, the only thing Load needs.
		/// </summary>
		internal override void Save(XmlElement parent) {
			XmlElement oAction = parent.OwnerDocument.CreateElement(DeleteMessageElement);
			parent.AppendChild(oAction);
		}

		/// <summary>
		/// Stringa rappresentativa dell'azione.
		/// </summary>
		public override string ToString() {
			return welnoRen.Resources.Resource.GetString("OptIncActDelMsg");
		}
	}
}
