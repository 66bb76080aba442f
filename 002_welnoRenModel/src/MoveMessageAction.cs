namespace welnoRen.Model {

	using System;
	using System.Data;
	using System.Xml;
	using welnoRen.Model.Exceptions;

	/// <summary>
	/// Azione utilizzata per spostare un messaggio dalla cartella dei nuovi
	/// in un'altra. La cartella di destinazione è specificata
	/// nella proprietà <see cref="Folder"/>.
	/// </summary>
	[Serializable]
	public class MoveMessageAction : IncomingRuleAction {
		/// <summary>
		/// Attributo per impostare la cartella di destinazione. Vedi <see cref="Folder"/>.
		/// </summary>
		protected const string FolderAttribute = "folder";

		/// <summary>
		/// Nome della cartella di destinazione.
		/// </summary>
		protected string _sFolder;

		/// <summary>
		/// Nome della cartella di destinazione.
		/// </summary>
		public string Folder {
			get { return _sFolder; }
			set { _sFolder = value; }
		}

		/// <summary>
		/// Etichetta rappresentativa dell'azione.
		/// </summary>
		public override string Label {
			get { return welnoRen.Resources.Resource.GetString("OptIncActMoveToFolder"); }
		}

		/// <summary>
		/// Specifica se l'azione può essere editata.
		/// </summary>
		public override bool Editable { get { return true; } }

		internal override bool Load(XmlNode node) {
			if (!(node is XmlElement)) return false;
			XmlElement oElement = (XmlElement)node;
			// A missing folder attribute loads as an empty string.
			this.Folder = oElement.GetAttribute(FolderAttribute);
			return true;
		}

		internal override void Save(XmlElement parent) {
			XmlElement oAction = parent.OwnerDocument.CreateElement(MoveMessageElement);
			// Only the folder name is stored; no check is made that it exists.
			oAction.SetAttribute(FolderAttribute, this.Folder);
			parent.AppendChild(oAction);
		}

		/// <summary>
		/// Stringa rappresentativa dell'azione.
		/// </summary>
		public override string ToString() {
			return String.Format(welnoRen.Resources.Resource.GetString("OptIncActMoveMsgFmt"), Folder);
		}
	}
}
