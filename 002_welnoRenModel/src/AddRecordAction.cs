namespace welnoRen.Model {

	using System;
	using System.Data;
	using System.Xml;
	using welnoRen.Model.Data;
	using welnoRen.Model.Exceptions;


	/// <summary>
	/// Aggiunge un record all'archivio indicato.
	/// </summary>
	[Serializable]
	public class AddRecordAction : RecordAction {
		/// <summary>
		/// Specifica i campi del nuovo record.
		/// </summary>
		protected const string InsertElement = "Insert";

		/// <summary>
		/// Costruttore.
		/// </summary>
		public AddRecordAction() : base("OptIncActAddRecordFmt") {}

		internal override string ElementName { get { return AddRecordElement; } }

		/// <summary>
		/// Property bag dei campi con i valore da inserire.
		/// </summary>
		protected IncomingRecordConditionCollection _insertFields;
		/// <summary>
		/// Property bag dei campi con i valore da inserire.
		/// </summary>
		public IncomingRecordConditionCollection InsertFields {
			set { _insertFields = value; }
			get {
				if (_insertFields == null) _insertFields = new IncomingRecordConditionCollection();
				return _insertFields; 
			}
		}

		/// <summary>
		/// Etichetta rappresentativa dell'azione.
		/// </summary>
		public override string Label {
			get { return Resources.Resource.GetString("OptIncActAddRecord"); }
		}

		/// <summary>
		/// Specifica se l'azione può essere duplicata.
		/// </summary>
		public override bool Editable { get { return true; } }

		internal override bool Load(XmlNode node) {

			// The result of base.Load is ignored, so a data source that fails to load still lets
			// the insert fields load.
			base.Load(node);

			XmlElement oElement;

			oElement = node.SelectSingleNode(InsertElement) as XmlElement;
			if (! this.InsertFields.Load(oElement)) return false;

			return true;
		}

		internal override void Save(XmlElement parent) {

			base.Save(parent);

			XmlDocument oDoc = parent.OwnerDocument;

			// base.Save appended the action element last, so it is fetched back to add the Insert
			// child.
			XmlElement oAction = (XmlElement)parent.ChildNodes[parent.ChildNodes.Count - 1];

			// Ins
			XmlElement oInsElement = oDoc.CreateElement(InsertElement);
			
			InsertFields.Save(oInsElement);
			// Insert fields are plain assignments, so the "relation" attribute written by
			// conditions is removed.
			foreach (XmlElement oCndElement in oInsElement.ChildNodes) oCndElement.RemoveAttribute("relation");

			oAction.AppendChild(oInsElement);

			// The element is already the parent's last child, so appending it again leaves it in
			// place.
			parent.AppendChild(oAction);
		}

	}
}
