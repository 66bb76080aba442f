namespace welnoRen.Model {

	using System;
	using System.IO;
	using System.Text;
	using System.Data;
	using System.Xml;
	using welnoRen.Model.Exceptions;

	/// <summary>
	/// Azione utilizzata per inviare una risposta a chi ha spedito il messaggio
	/// in ingresso.
	/// <para>Se il tipo è <see cref="ReplyMessageType.Text"/>, il testo da spedire
	/// è memorizzato nella proprietà <see cref="Text"/>.</para>
	/// <para>Se il tipo è <see cref="ReplyMessageType.Template"/>, il file .eml da spedire
	/// è memorizzato nella proprietà <see cref="TemplateFile"/>.</para>
	/// </summary>
	[Serializable]
	public class ReplyMessageAction : IncomingRuleAction {
		/// <summary>
		/// Elemento <see cref="Text"/> associato all'azione.
		/// </summary>
		protected const string TextElement = "Text";

		/// <summary>
		/// Elemento <see cref="TemplateFile"/> associato all'azione.
		/// </summary>
		protected const string TemplateElement = "Template";

		/// <summary>
		/// Attributo per impostare <see cref="Type"/>.
		/// </summary>
		protected const string UseAttribute = "use";

		/// <summary>
		/// Attributo per impostare <see cref="RunOnce"/>.
		/// </summary>
		protected const string OnceAttribute = "once";

		/// <summary>
		/// Attributo per impostare <see cref="TemplateFile"/>.
		/// </summary>
		protected const string EmlAttribute = "eml";

		/// <summary>
		/// Attributo per impostare <see cref="IncludeOriginalText"/>.
		/// </summary>
		protected const string OriginalAttribute = "original";

		/// <summary>
		/// Valore dell'attributo <see cref="UseAttribute"/> se il tipo di risposta
		/// è <see cref="ReplyMessageType.Template"/>.
		/// </summary>
		protected const string TemplateAttributeValue = "template";

		/// <summary>
		/// Valore dell'attributo <see cref="UseAttribute"/> se il tipo di risposta
		/// è <see cref="ReplyMessageType.Text"/>.
		/// </summary>
		protected const string TextAttributeValue = "text";

		/// <summary>
		/// Valore degli attributi booleani se True.
		/// </summary>
		protected const string YesAttributeValue = "yes";

		/// <summary>
		/// Valore degli attributi booleani se False.
		/// </summary>
		protected const string NoAttributeValue = "no";


		/// <summary>
		/// Testo della risposta.
		/// </summary>
		protected string _sText;

		/// <summary>
		/// Nome del file di template da spedire.
		/// </summary>
		protected string _sTemplateFile;

		/// <summary>
		/// Specifica se la regola è valida una volta per indirizzo.
		/// </summary>
		protected bool _bRunOnce;

		/// <summary>
		/// Specifica se il testo della risposta deve contenere il testo originale.
		/// </summary>
		protected bool _bIncludeOriginal;

		/// <summary>
		/// Tipo del messaggio di risposta.
		/// </summary>
		protected ReplyMessageType _eType;

		/// <summary>
		/// Costruttore.
		/// </summary>
		public ReplyMessageAction() {
			// Valori predefiniti
			_eType = ReplyMessageType.Text;
			// New replies default to once per address and including the original text.
			_bRunOnce = true;
			_bIncludeOriginal = true;
		}


		/// <summary>
		/// Nome del file di template da spedire.
		/// </summary>
		public string TemplateFile {
			set {
				if (value == null) {
					_sTemplateFile = null;
				} else {
					char[] aSeparators = {Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar};
					// Leading and trailing directory separators are trimmed, e.g. "\\tpl\\a.eml"
					// becomes "tpl\\a.eml".
					string sValue = value.Trim(aSeparators);
					_sTemplateFile = sValue;
				}
			}
			get { return _sTemplateFile; }
		}

		/// <summary>
		/// Specifica se viene utilizato <see cref="TemplateFile"/> come sorgente
		/// del testo da spedire. Coincide con <see cref="Type"/> uguale a
		/// <see cref="ReplyMessageType.Template"/>.
		/// </summary>
		public bool UseTemplate {
			get { return _eType == ReplyMessageType.Template; }
		}

		/// <summary>
		/// Specifica se la regola è valida una volta per indirizzo.
		/// </summary>
		public bool RunOnce {
			get { return _bRunOnce; }
			set { _bRunOnce = value; }
		}

		/// <summary>
		/// Specifica se il testo della risposta deve contenere il testo originale.
		/// </summary>
		public bool IncludeOriginalText {
			get { return _bIncludeOriginal; }
			set { _bIncludeOriginal = value;}
		}

		/// <summary>
		/// Tipo del messaggio di risposta.
		/// </summary>
		public ReplyMessageType Type {
			get { return _eType; }
			set { _eType = value; }
		}

		/// <summary>
		/// Etichetta rappresentativa dell'azione.
		/// </summary>
		public override string Label {
			get { return Resources.Resource.GetString("OptIncActReplyMessage"); }
		}

		/// <summary>
		/// Specifica se l'azione può essere editata.
		/// </summary>
		public override bool Editable { get { return true; } }

		/// <summary>
		/// Testo della risposta.
		/// </summary>
		public string Text {
			get { return _sText; }
			set { _sText = value; }
		}

		internal override bool Load(XmlNode node) {
			XmlElement oElement = node as XmlElement;
			if (oElement == null) return false;
			// RunOnce loads true only for "yes"; a missing attribute gives false, unlike the
			// constructor default.
			this.RunOnce = (String.Compare(oElement.GetAttribute(OnceAttribute), YesAttributeValue, true) == 0);
			// Any value of "use" other than "template" loads as a text reply.
			this.Type = (String.Compare(oElement.GetAttribute(UseAttribute), TemplateAttributeValue, true) == 0) ? ReplyMessageType.Template : ReplyMessageType.Text;
			XmlElement oTemplate = oElement.SelectSingleNode(TemplateElement) as XmlElement;
			// Template and text are read when present whatever the type, so either may stay at its
			// earlier value.
			if (oTemplate != null) {
				this.TemplateFile = oTemplate.GetAttribute(EmlAttribute);
			}
			XmlElement oText = oElement.SelectSingleNode(TextElement) as XmlElement;
			if (oText != null) {
				this.IncludeOriginalText = (String.Compare(oText.GetAttribute(OriginalAttribute), YesAttributeValue, true) == 0);
				// The text is stored as Base64 of the system default code page bytes, so it
				// round-trips only on machines with the same code page.
				byte[] aBytes = Convert.FromBase64String(oText.InnerText);
				this.Text = Encoding.Default.GetString(aBytes);
			}
			return true;
		}

		internal override void Save(XmlElement parent) {
			XmlDocument oDoc = parent.OwnerDocument;
			XmlElement oAction = oDoc.CreateElement(ReplyMessageElement);
			oAction.SetAttribute(UseAttribute, (this.UseTemplate) ? TemplateAttributeValue : TextAttributeValue);
			oAction.SetAttribute(OnceAttribute, (this.RunOnce) ? YesAttributeValue : NoAttributeValue);
			// Only the element for the current type is written; the other value is lost on save.
			if (this.UseTemplate) {
				XmlElement oTemplate = oDoc.CreateElement(TemplateElement);
				oTemplate.SetAttribute(EmlAttribute, this.TemplateFile);
				oAction.AppendChild(oTemplate);
			} else {
				XmlElement oText = oDoc.CreateElement(TextElement);
				oText.SetAttribute(OriginalAttribute, (this.IncludeOriginalText) ? YesAttributeValue : NoAttributeValue);
				// Encoding.GetBytes throws on a null Text, so Text must be set before saving a
				// text reply.
				oText.InnerText = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(this.Text));
				oAction.AppendChild(oText);
			}
			parent.AppendChild(oAction);
		}

		/// <summary>
		/// Stringa rappresentativa dell'azione.
		/// </summary>
		public override string ToString() {
			return this.UseTemplate ?
				String.Format(welnoRen.Resources.Resource.GetString("OptIncActReplyTemplateFmt"), Path.GetFileName(this.TemplateFile)) :
				welnoRen.Resources.Resource.GetString("OptIncActReplyText");
		}
	}
}
