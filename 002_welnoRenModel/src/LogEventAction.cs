namespace welnoRen.Model {

	using System;
	using System.Data;
	using System.Xml;
	using welnoRen.Model.Exceptions;
	using welnoRen.Model.Data;

	/// <summary>
	/// Azione utilizzata per aggiungere un evento nel file di log.
	/// </summary>
	[Serializable]
	public class LogEventAction : IncomingRuleAction {
		/// <summary>
		/// Attributo per impostare <see cref="Text"/>.
		/// </summary>
		protected const string TextAttribute = "text";

		/// <summary>
		/// Testo da inserire nel log del task.
		/// </summary>
		protected string _sText;

		/// <summary>
		/// Testo da inserire nel log del task.
		/// </summary>
		public string Text {
			get { return _sText; }
			set { _sText = value; }
		}

		/// <summary>
		/// Etichetta rappresentativa dell'azione.
		/// </summary>
		public override string Label {
			get { return welnoRen.Resources.Resource.GetString("OptIncActLogEvent"); }
		}

		/// <summary>
		/// Specifica se l'azione può essere editata.
		/// </summary>
		public override bool Editable { get { return true; } }

		internal override bool Load(XmlNode node) {
			XmlElement oElement = node as XmlElement;
			if (oElement == null) return false;
			// A missing attribute gives an empty string, not null.
			this.Text = oElement.GetAttribute(TextAttribute);
			return true;
		}

		internal override void Save(XmlElement parent) {
			XmlElement oAction = parent.OwnerDocument.CreateElement(LogEventElement);
			// Text is written as an attribute, so multi-line text is subject to XML attribute
			// normalisation on reload.
			oAction.SetAttribute(TextAttribute, this.Text);
			parent.AppendChild(oAction);
		}

		/// <summary>
		/// Stringa rappresentativa dell'azione.
		/// </summary>
		public override string ToString() {
			return String.Format(welnoRen.Resources.Resource.GetString("IncActLogFmt"), this.Text);
		}
	}
}
