namespace welnoRen.Model {

	using System;
	using System.Text;
	using System.Collections;
	using System.Data;
	using System.Xml;
	using welnoRen.Model.Exceptions;

	/// <summary>
	/// Azione utilizzata per inoltrare un messaggio ad altri destainatari
	/// della lista <see cref="Receivers"/>
	/// </summary>
	[Serializable]
	public class ForwardMessageAction : IncomingRuleAction {
		/// <summary>
		/// Attributo per impostare la lista dei destainatari. Vedi <see cref="Receivers"/>.
		/// </summary>
		protected const string ReceiverAttribute = "receiver";

		/// <summary>
		/// Attributo per indicare se i destinatari devono essere visualizzati
		/// nel campo Reply-To del messaggio. Vedi <see cref="AsReply"/>.
		/// </summary>
		protected const string AsReplyAttribute = "asReply";

		/// <summary>
		/// Valore dell'attributo specificato se True. Vedi <see cref="AsReply"/>.
		/// </summary>
		protected const string Yes = "yes";

		/// <summary>
		/// Valore dell'attributo specificato se False. Vedi <see cref="AsReply"/>.
		/// </summary>
		protected const string No = "no";

		/// <summary>
		/// Lista dei destinatari.
		/// </summary>
		protected ArrayList _oReceivers;

		internal override bool Load(XmlNode node) {
			XmlElement oElement = node as XmlElement;
			if (oElement == null) return false;

			Receivers.Clear();
			// Splitting on commas keeps surrounding spaces, and an empty attribute yields one
			// empty receiver, e.g. "" gives [""].
			string[] aReceivers = oElement.GetAttribute(ReceiverAttribute).Split(new Char[]{','});
			foreach (string sReceiver in aReceivers) Receivers.Add(sReceiver);
			// Any value other than a case-insensitive "yes" loads as false, though the field
			// defaults to true.
			_bAsReply = String.Compare(oElement.GetAttribute(AsReplyAttribute), Yes, true) == 0;

			return true;
		}

		internal override void Save(XmlElement parent) {
			XmlElement oAction = parent.OwnerDocument.CreateElement(RedirectMessageElement);
			// Joined with "," and no spaces so that Load splits back to the same entries, e.g. [a,
			// b] gives "a,b".
			oAction.SetAttribute(ReceiverAttribute, GetReceiversAttributeValue());
			oAction.SetAttribute(AsReplyAttribute, _bAsReply ? Yes : No);
			parent.AppendChild(oAction);
		}

		/// <summary>
		/// Stringa rappresentativa dell'azione.
		/// </summary>
		public override string ToString() {
			return String.Format(welnoRen.Resources.Resource.GetString("OptIncActFwdMsgFmt"), GetReceiversAttributeString());
		}

		/// <summary>
		/// Lista dei destinatari.
		/// </summary>
		public ArrayList Receivers {
			get {
				if (_oReceivers == null) _oReceivers = new ArrayList();
				return _oReceivers;
			}
			set { _oReceivers = value; }
		}

		/// <summary>
		/// Valore dell'attributo indica se i destinatari devono essere visualizzati
		/// nel campo Reply-To del messaggio. Vedi <see cref="AsReplyAttribute"/>.
		/// </summary>
		protected bool _bAsReply = true;

		/// <summary>
		/// Valore dell'attributo indica se i destinatari devono essere visualizzati
		/// nel campo Reply-To del messaggio. Vedi <see cref="AsReplyAttribute"/>.
		/// </summary>
		public bool AsReply {
			get { return _bAsReply; }
			set { _bAsReply = value; }
		}

		/// <summary>
		/// Etichetta rappresentativa dell'azione.
		/// </summary>
		public override string Label {
			get { return Resources.Resource.GetString("OptIncActForwardMessage"); }
		}

		/// <summary>
		/// Specifica se l'azione può essere duplicata.
		/// </summary>
		public override bool Editable { get { return true; } }
		

		/// <summary>
		/// Ritorna la sintassi da utilizzare nell'attributo <see cref="ReceiverAttribute"/>.
		/// </summary>
		protected string GetReceiversAttributeValue() {
			StringBuilder oBuilder = new StringBuilder();
			foreach (string sMail in Receivers) {
				if (oBuilder.Length > 0) oBuilder.Append(',');
				oBuilder.Append(sMail);
			}
			return oBuilder.ToString();
		}

		/// <summary>
		/// Ritorna la sintassi da visualizzare per gli indirizzi di forward.
		/// </summary>
		protected string GetReceiversAttributeString() {
			StringBuilder oBuilder = new StringBuilder();
			foreach (string sMail in Receivers) {
				// For display only; entries are separated by ", " and never read back.
				if (oBuilder.Length > 0) oBuilder.Append(", ");
				oBuilder.Append(sMail);
			}
			return oBuilder.ToString();
		}
	}
}
