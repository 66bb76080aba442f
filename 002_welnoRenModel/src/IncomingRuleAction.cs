namespace welnoRen.Model {
	using System;
	using System.Xml;
	using welnoRen.Model.Exceptions;
	using welnoRen.Resources;
	/// <summary>
	/// Base astratta di tutte le azioni che possono essere eseguite dalle regole
	/// di ricezione.
	/// </summary>
	[Serializable]
	public abstract class IncomingRuleAction : ICloneable {
		/// <summary>
		/// Nome dell'elemento usato per memorizzare la regola.
		/// </summary>
		protected const string AddRecordElement = "AddRecord";

		/// <summary>
		/// Nome dell'elemento usato per memorizzare la regola.
		/// </summary>
		protected const string AddSenderCertificateToStoreElement = "AddSenderCertificateToStore";

		/// <summary>
		/// Nome dell'elemento usato per memorizzare la regola.
		/// </summary>
		protected const string DeleteMessageElement = "DeleteMessage";

		/// <summary>
		/// Nome dell'elemento usato per memorizzare la regola.
		/// </summary>
		protected const string DeleteRecordElement = "DeleteRecord";

		/// <summary>
		/// Nome dell'elemento usato per memorizzare la regola.
		/// </summary>
		protected const string LogEventElement = "LogEvent";

		/// <summary>
		/// Nome dell'elemento usato per memorizzare la regola.
		/// </summary>
		protected const string MoveMessageElement = "MoveMessage";

		/// <summary>
		/// Nome dell'elemento usato per memorizzare la regola.
		/// </summary>
		protected const string RedirectMessageElement = "RedirectMessage";

		/// <summary>
		/// Nome dell'elemento usato per memorizzare la regola.
		/// </summary>
		protected const string ReplyMessageElement = "ReplyMessage";

		/// <summary>
		/// Nome dell'elemento usato per memorizzare la regola.
		/// </summary>
		protected const string UpdateRecordElement = "UpdateRecord";


		/// <summary>
		/// Nome dell'elemento usato per memorizzare la regola.
		/// </summary>
		protected const string StopProcessingRulesElement = "StopProcessingRules";

		/// <summary>
		/// Nome dell'elemento usato per memorizzare la regola.
		/// </summary>
		protected const string CallUrlElement = "CallUrl";

		/// <summary>
		/// Ritorna l'etichetta associata alla regola e che viene visualizzata
		/// nei diversi componenti.
		/// </summary>
		public abstract string Label { get; }

		/// <summary>
		/// Specifica se permette la duplicazione dell'azione all'interno della
		/// cartella. Se l'azione può essere editata, in generale non permette la
		/// duplicazione.
		/// </summary>
		public abstract bool Editable { get; }

		/// <summary>
		/// Carica un elemento contenente la definizione dell'azione.
		/// </summary>
		internal abstract bool Load(XmlNode node);

		/// <summary>
		/// Salva l'azione in formato XML.
		/// </summary>
		internal abstract void Save(XmlElement parent);

		/// <summary>
		/// Ritorna una istanza dell'azione associata all'elemento fornito.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "we return a new object")]
		public static IncomingRuleAction GetIncomingRuleAction(XmlElement child)
		{
			// Returns a new, empty action for a known element name; the caller must still call
			// Load to fill it. Unknown names and null give null.
			if (child == null) return null;

			switch (child.Name) {
				case AddRecordElement :
					return new AddRecordAction();
				case AddSenderCertificateToStoreElement :
					return new AddSenderCertificateToStoreAction();
				case DeleteMessageElement:
					return new DeleteMessageAction();
				case DeleteRecordElement :
					return new DeleteRecordAction();
				case LogEventElement:
					return new LogEventAction();
				case MoveMessageElement:
					return new MoveMessageAction();
				// The stored element name is "RedirectMessage" while the class is
				// ForwardMessageAction; renaming either breaks loading of saved rules.
				case RedirectMessageElement:
					return new ForwardMessageAction();
				case ReplyMessageElement:
					return new ReplyMessageAction();
				case UpdateRecordElement:
					return new UpdateRecordAction();
				case CallUrlElement:
					return new CallUrlAction();
				case StopProcessingRulesElement:
					return new StopProcessingRulesAction();
				default:
					return null;
			}
		}

		#region ICloneable Members

		/// <summary>
		/// Clona l'azione.
		/// </summary>
		public Object Clone() { return MemberwiseClone(); }
		#endregion
	}
}
