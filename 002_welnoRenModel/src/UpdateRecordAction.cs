namespace welnoRen.Model {

	using System;
	using System.Data;
	using System.Xml;
	using welnoRen.Model.Data;
	using welnoRen.Model.Exceptions;


	/// <summary>
	/// Aggiorna i record dell'archivio indicato.
	/// </summary>
	[Serializable]
	public class UpdateRecordAction : RecordAction {
		/// <summary>
		/// Elemento <see cref="UpdateFields"/> associato all'azione.
		/// </summary>
		protected const string UpdateElement = "Update";

		/// <summary>
		/// Property bag dei campi con i valore del where.
		/// </summary>
		protected IncomingRecordConditionCollection _oWhereFields;

		/// <summary>
		/// Property bag dei campi con i valore da aggiornare.
		/// </summary>
		protected IncomingRecordConditionCollection _oUpdateFields;

		/// <summary>
		/// Costruttore.
		/// </summary>
		public UpdateRecordAction() : base("OptIncActUpdRecordFmt") {}

		internal override string ElementName { get { return UpdateRecordElement; } }

		/// <summary>
		/// Property bag dei campi con i valore del where.
		/// </summary>
		public IncomingRecordConditionCollection WhereFields {
			set { _oWhereFields = value; }
			get {
				if (_oWhereFields == null) _oWhereFields = new IncomingRecordConditionCollection();
				return _oWhereFields; 
			}
		}

		/// <summary>
		/// Property bag dei campi con i valore da aggiornare.
		/// </summary>
		public IncomingRecordConditionCollection UpdateFields {
			set { _oUpdateFields = value; }
			get {
				if (_oUpdateFields == null) _oUpdateFields = new IncomingRecordConditionCollection();
				return _oUpdateFields; 
			}
		}

		/// <summary>
		/// Etichetta rappresentativa dell'azione.
		/// </summary>
		public override string Label {
			get { return Resources.Resource.GetString("OptIncActUpdateRecord"); }
		}

		/// <summary>
		/// Specifica se l'azione può essere duplicata.
		/// </summary>
		public override bool Editable { get { return true; } }

		internal override bool Load(XmlNode node) {

			// The result of base.Load is ignored and Load always returns true, even with a data
			// source or field sets that fail to load.
			base.Load(node);

			XmlElement oElement;

			oElement = node.SelectSingleNode(WhereElement) as XmlElement;
			// A missing Where or Update element leaves that field set unchanged.
			if (oElement != null) this.WhereFields.Load(oElement);

			oElement = node.SelectSingleNode(UpdateElement) as XmlElement;
			if (oElement != null) this.UpdateFields.Load(oElement);
			return true;
		}

		internal override void Save(XmlElement parent) {

			base.Save(parent);

			XmlDocument oDoc = parent.OwnerDocument;

			// base.Save appended the action element last, so it is fetched back to add the Where
			// and Update children.
			XmlElement oAction = (XmlElement)parent.ChildNodes[parent.ChildNodes.Count - 1];

			// Where
			XmlElement oWhereElement = oDoc.CreateElement(WhereElement);
			WhereFields.Save(oWhereElement);

			oAction.AppendChild(oWhereElement);

			// Update
			XmlElement oUpdateElement = oDoc.CreateElement(UpdateElement);
			
			UpdateFields.Save(oUpdateElement);
			// Update fields are assignments, so the "relation" attribute written by conditions is
			// removed; Where keeps it.
			foreach (XmlElement oCndElement in oUpdateElement.ChildNodes) oCndElement.RemoveAttribute("relation");

			oAction.AppendChild(oUpdateElement);

			parent.AppendChild(oAction);
		}
	}
}
