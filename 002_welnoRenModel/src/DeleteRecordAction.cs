namespace welnoRen.Model {

	using System;
	using System.Data;
	using System.Xml;
	using welnoRen.Model.Data;
	using welnoRen.Model.Exceptions;


	/// <summary>
	/// Elimina un record dall'archivio indicato.
	/// </summary>
	[Serializable]
	public class DeleteRecordAction : RecordAction {
		/// <summary>
		/// Property bag dei campi con i valore del where.
		/// </summary>
		protected IncomingRecordConditionCollection _oWhereFields;

		/// <summary>
		/// Costruttore.
		/// </summary>
		public DeleteRecordAction() : base("OptIncActDelRecordFmt") {}

		internal override string ElementName { get { return DeleteRecordElement; } }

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
		/// Etichetta rappresentativa dell'azione.
		/// </summary>
		public override string Label {
			get { return Resources.Resource.GetString("OptIncActDeleteRecord"); }
		}

		/// <summary>
		/// Specifica se l'azione può essere duplicata.
		/// </summary>
		public override bool Editable { get { return true; } }

		internal override bool Load(XmlNode node) {

			// The result of base.Load is ignored; only a failure loading the Where fields makes
			// Load return false.
			base.Load(node);

			XmlElement oElement;

			oElement = node.SelectSingleNode(WhereElement) as XmlElement;
			if (! this.WhereFields.Load(oElement)) return false;

			return true;
		}

		internal override void Save(XmlElement parent) {

			base.Save(parent);

			XmlDocument oDoc = parent.OwnerDocument;

			// base.Save appended the action element last, so it is fetched back to add the Where
			// child.
			XmlElement oAction = (XmlElement)parent.ChildNodes[parent.ChildNodes.Count - 1];

			// Where
			XmlElement oWhereElement = oDoc.CreateElement(WhereElement);
			// The "relation" attribute is kept here, unlike Insert and Update, since Where fields
			// are conditions.
			WhereFields.Save(oWhereElement);

			oAction.AppendChild(oWhereElement);

			parent.AppendChild(oAction);
		}
	}
}
