namespace welnoRen.Model {
	using System;
	using System.Text;
	using System.Xml;
	using System.Data;
	using welnoRen.Model.Data;
	using welnoRen.Model.Exceptions;
	using welnoRen.Resources;



	/// <summary>
	/// Azione con input una delle liste del task.
	/// </summary>
	[Serializable]
	public abstract class RecordAction : IncomingRuleAction {

		// Elementi importati
		/// <summary>
		/// Attributo per impostare il tipo.
		/// </summary>
		protected const string TypeAttribute = "type";
		/// <summary>
		/// Valore dell'attributo se lista destinatari.
		/// </summary>
		protected const string ReceiversAttributeValue = "receivers";
		/// <summary>
		/// Valore dell'attributo se white/black list.
		/// </summary>
		protected const string BlacklistAttributeValue = "blacklist";
		/// <summary>
		/// Valore dell'attributo se lista ADO.
		/// </summary>
		protected const string AdoAttributeValue = "ado";
		/// <summary>
		/// Elemento <see cref="DataSource"/> associato all'azione.
		/// </summary>
		protected const string DataSourceElement = "DataSource";
		/// <summary>
		/// Elemento <see cref="ConnectionString"/> associato all'azione.
		/// </summary>
		protected const string ConnectionStringElement = "ConnectString";
		/// <summary>
		/// Elemento <see cref="Password"/> associato all'azione.
		/// </summary>
		protected const string PasswordElement = "Password";
		/// <summary>
		/// Elemento <see cref="SqlQuery"/> associato all'azione.
		/// </summary>
		protected const string SqlQueryElement = "SqlQuery";
		/// <summary>
		/// Elemento <see cref="ListName"/> associato all'azione.
		/// </summary>
		protected const string ListElement = "List";
		/// <summary>
		/// Elemento delle condizioni di selezione associato all'azione.
		/// </summary>
		protected const string WhereElement = "Where";
		/// <summary>
		/// Percorso nella radice del task dove recuperare le liste dei destinatari.
		/// </summary>
		protected const string ReceiversElement = "xmil/Receivers";
		/// <summary>
		/// Percorso nella radice del task dove recuperare le black list.
		/// </summary>
		protected const string BlackListsElement = "xmil/Blacklists";
		/// <summary>
		/// Formattatore del percorso della singola definizione delle liste archivio.
		/// </summary>
		protected const string DataSourceElementFmt = "DataSource[@name=\"{0}\"]";
		/// <summary>
		/// Elemento <see cref="ConnectionString"/> associato alle liste archivio
		/// esterne al task.
		/// </summary>
		protected const string ExternalConnectionStringElement = "Connection";
		/// <summary>
		/// Elemento <see cref="SqlQuery"/> associato alle liste archivio
		/// esterne al task.
		/// </summary>
		protected const string ExternalSqlQueryElement = "ReceiversQuery";


		/// <summary>
		/// Campi dell'azione.
		/// </summary>
		protected FieldCollection _oFields;

		/// <summary>
		/// Tipo dell'azione.
		/// </summary>
		protected RecordActionListType _eType;

		/// <summary>
		/// Id risorsa formato.
		/// </summary>
		protected string _resourceId;

		/// <summary>
		/// Nome della lista.
		/// </summary>
		protected string _listName;

		/// <summary>
		/// Stringa di connessione.
		/// </summary>
		protected string _connectionString;

		/// <summary>
		/// Stringa di interrogazione.
		/// </summary>
		protected string _sqlQuery;

		/// <summary>
		/// Password dell'archivio dati.
		/// </summary>
		protected string _password;

		/// <summary>
		/// Costruttore.
		/// </summary>
		protected RecordAction(string resourceID)
		{
			this._resourceId = resourceID;
		}


		internal abstract string ElementName { get; }

		/// <summary>
		/// Nome della lista.
		/// </summary>
		public string ListName {
			get { return _listName; }
			set { _listName = value; }
		}

		/// <summary>
		/// Stringa di connessione.
		/// </summary>
		public string ConnectionString {
			get { return _connectionString; }
			set { _connectionString = value; }
		}

		/// <summary>
		/// Stringa di interrogazione.
		/// </summary>
		public string SqlQuery {
			get { return this._sqlQuery; }
			set { this._sqlQuery = value; }
		}

		/// <summary>
		/// Password dell'archivio dati.
		/// </summary>
		public string Password {
			get { return _password; }
			set { _password = value; }
		}

		internal override bool Load(XmlNode node) {
			XmlElement oElement = node as XmlElement;
			if (oElement == null) return false;
			XmlElement oDataSource = oElement.SelectSingleNode(DataSourceElement) as XmlElement;
			if (oDataSource == null) return false;
	

			// Any type value other than "ado" or "blacklist", including a missing attribute, loads
			// as a receivers list.
			this.Type = GetType(oDataSource.GetAttribute(TypeAttribute));

			if (this.Type == RecordActionListType.Ado) {

				// The password is read before the connection string because it is needed to
				// decrypt it; a missing password becomes an empty string.
				XmlElement oListPassword = oDataSource.SelectSingleNode(PasswordElement) as XmlElement;
				this._password = (oListPassword == null) ? "" : oListPassword.InnerText;

				XmlElement oConnStrElement = oDataSource.SelectSingleNode(ConnectionStringElement) as XmlElement;
				if (oConnStrElement == null) return false;
				this._connectionString = welnoRen.Model.List.UnencryptConnectionString(oConnStrElement.InnerText, this._password);

				XmlElement oSqlElement = oDataSource.SelectSingleNode(SqlQueryElement) as XmlElement;
				if (oSqlElement == null) return false;

				this._sqlQuery = oSqlElement.InnerText;
			} else {
				XmlElement oListElement;
				oListElement = oDataSource.SelectSingleNode(ListElement) as XmlElement;
				if (oListElement == null) return false;
				this._listName = oListElement.InnerText;


				XmlElement oListsElement;
				// For receivers and blacklists only the list name is stored with the action;
				// connection and query come from the list definition at the task root.
				oListsElement = node.OwnerDocument.SelectSingleNode((this.Type == RecordActionListType.Receivers) ? ReceiversElement : BlackListsElement) as XmlElement;
				if (oListsElement == null) return false;

				XmlElement oListElementDef;
				// The list name is attribute-encoded before going into the XPath predicate so
				// quotes in the name do not break the expression.
				oListElementDef = oListsElement.SelectSingleNode(string.Format(DataSourceElementFmt, ActivePlus.Web.HttpUtility.HtmlAttributeEncode(oListElement.InnerText))) as XmlElement;
				if (oListElementDef == null) return false;
		
				XmlElement oListPassword = oListElementDef.SelectSingleNode(PasswordElement) as XmlElement;
				this._password = (oListPassword == null) ? "" : oListPassword.InnerText;

				XmlElement oConnStrElement = oListElementDef.SelectSingleNode(ExternalConnectionStringElement) as XmlElement;
				if (oConnStrElement == null) return false;
				this._connectionString = welnoRen.Model.List.UnencryptConnectionString(oConnStrElement.InnerText, this._password);

				XmlElement oSqlElement = oListElementDef.SelectSingleNode(ExternalSqlQueryElement) as XmlElement;
				if (oSqlElement == null) return false;

				this._sqlQuery = oSqlElement.InnerText;
			}

			return true;
		}

		internal override void Save(XmlElement parent) {

			XmlDocument oDoc = parent.OwnerDocument;
			// Azione
			XmlElement oAction = oDoc.CreateElement(this.ElementName);
			// Data source
			XmlElement oDataSource = oDoc.CreateElement(DataSourceElement);

			string sPassword, sConnectionString;


			switch (this.Type) {
				case RecordActionListType.Ado:
					
					oDataSource.SetAttribute(TypeAttribute, AdoAttributeValue);

					// Encryption yields both the stored connection string and the password that
					// Load later needs to decrypt it.
					welnoRen.Model.List.EncryptConnectionString(ConnectionString, out sConnectionString, out sPassword);

					XmlElement oConnectionElement = oDoc.CreateElement(ConnectionStringElement);
					oConnectionElement.InnerText = sConnectionString;
					oDataSource.AppendChild(oConnectionElement);


					XmlElement oListPasswordElement = oDoc.CreateElement(PasswordElement);
					oListPasswordElement.InnerText = sPassword;
					oDataSource.AppendChild(oListPasswordElement);

					XmlElement oQueryElement = oDoc.CreateElement(SqlQueryElement);
					oQueryElement.InnerText = this.SqlQuery;
					oDataSource.AppendChild(oQueryElement);
					break;
				case RecordActionListType.Blacklist:
					oDataSource.SetAttribute(TypeAttribute, BlacklistAttributeValue);

					XmlElement oBlackListElement = oDoc.CreateElement(ListElement);
					oBlackListElement.InnerText = ListName;
					oDataSource.AppendChild(oBlackListElement);

					break;
				// Any type other than Ado or Blacklist is saved as receivers, matching the
				// fallback in GetType(string).
				case RecordActionListType.Receivers:
				default:
					oDataSource.SetAttribute(TypeAttribute, ReceiversAttributeValue);
					XmlElement oReceiverElement = oDoc.CreateElement(ListElement);
					// Only the list name is saved here; connection and query are looked up again
					// by name on load.
					oReceiverElement.InnerText = ListName;
					oDataSource.AppendChild(oReceiverElement);
					break;
			}

			oAction.AppendChild(oDataSource);
			parent.AppendChild(oAction);
		}

		/// <summary>
		/// Tipo dell'azione.
		/// </summary>
		public RecordActionListType Type {
			get { return _eType; }
			set { _eType = value; }
		}

		/// <summary>
		/// Restituisce le colonne dell'archivio.
		/// </summary>
		public ColumnDictionary GetColumns(Mailing mailing) {
			ColumnDictionary oObject;
			if (this.Type == RecordActionListType.Ado) {
				string sConnString;
				// The stored connection string is decrypted with the stored password before being
				// used for the query.
				sConnString = welnoRen.Model.List.UnencryptConnectionString(this.ConnectionString, this.Password);

				oObject = mailing.DatabaseManager.GetQueryInfo(sConnString, SqlQuery).Columns;
			} else {

				welnoRen.Model.List oList;
				if (Type == RecordActionListType.Receivers) {
					oList = mailing.Receivers[ListName];
				} else {
					oList = mailing.BlackLists[ListName];
				}
				// Throws when the named list does not exist in the mailing, instead of passing
				// null on to the database manager.
				if (oList == null) throw new ListNotFoundException(ListName);
				oObject = mailing.DatabaseManager.GetQueryInfo(oList).Columns;
			}
			return oObject;
		}

		/// <summary>
		/// Stringa rappresentativa dell'azione.
		/// </summary>
		public override string ToString() {
			string sLabel;
			switch (Type) {
				case RecordActionListType.Blacklist:
					sLabel = "OptIncActRecordBlacklist";
					break;
				case RecordActionListType.Ado:
					sLabel = "OptIncActRecordAdo";
					break;
				default:
					sLabel = "OptIncActRecordReceivers";
					break;
			}

			// The resource string for _resourceId is a format whose single placeholder receives
			// the label of the list type.
			return String.Format(Resource.GetString(_resourceId),
				Resource.GetString(sLabel)
			);
        
        }

		/// <summary>
		/// Metodo di conversione <see cref="RecordActionListType"/>.
		/// </summary>
		protected static RecordActionListType GetType(string s) {
			// Comparison ignores case; anything unmatched, including null, maps to Receivers.
			if (String.Compare(s, AdoAttributeValue, true) == 0) {
				return RecordActionListType.Ado;
			} else if (String.Compare(s, BlacklistAttributeValue, true) == 0) {
				return RecordActionListType.Blacklist;
			} else {
				return RecordActionListType.Receivers;
			}
		}

		/// <summary>
		/// Metodo di conversione <see cref="RecordActionListType"/>.
		/// </summary>
		protected static string GetType(RecordActionListType t) {
			switch (t) {
				case RecordActionListType.Ado:
					return AdoAttributeValue;
				case RecordActionListType.Blacklist:
					return BlacklistAttributeValue;
				default :
					return ReceiversAttributeValue;
			}
		}
	}
}
