using System;
using System.Data;
using System.Xml;

using welnoRen.Model.Data;
using welnoRen.Model.Exceptions;
using welnoRen.Resources;

namespace welnoRen.Model
{
    /// <summary>
    /// Base class of all conditions relative to records.
    /// </summary>
    [Serializable]
    public abstract class RecordCondition : IncomingCondition
    {
        /// <summary>
        /// Name of the attribute.
        /// </summary>
        protected const string TypeAttribute = "type";

        /// <summary>
        /// Value of the type attribute.
        /// </summary>
        protected const string ReceiversAttributeValue = "receivers";

        /// <summary>
        /// Value of the type attribute.
        /// </summary>
        protected const string BlacklistAttributeValue = "blacklist";      
        
        /// <summary>
        /// Value of the type attribute.
        /// </summary>
        protected const string AdoAttributeValue = "ado";

        /// <summary>
        /// Name of the node.
        /// </summary>
        protected const string DataSourceElement = "DataSource";

        /// <summary>
        /// Name of the node.
        /// </summary>
        protected const string ConnectionStringElement = "ConnectString";

        /// <summary>
        /// Name of the node.
        /// </summary>
        protected const string SqlQueryElement = "SqlQuery";

        /// <summary>
        /// Name of the node.
        /// </summary>
        protected const string PasswordElement = "Password";
        
        /// <summary>
        /// Name of the node.
        /// </summary>
        protected const string ListElement = "List";
        /// <summary>
        /// Name of the condition for the WHERE clause.
        /// </summary>    
        internal const string WhereElement = "Where";

        // list elements needed to retrieve passwords, connection strings and queries of external lists
        /// <summary>
        /// Name of the node.
        /// </summary>
        protected const string ReceiversElement = "xmil/Receivers";

        /// <summary>
        /// Name of the node.
        /// </summary>
        protected const string BlackListsElement = "xmil/Blacklists";
        
        /// <summary>
        /// Name of the node.
        /// </summary>
        protected const string DataSourceElementFmt = "DataSource[@name=\"{0}\"]";

        /// <summary>
        /// Name of the node.
        /// </summary>
        protected const string ExternalConnectionStringElement = "Connection";

        /// <summary>
        /// Name of the node.
        /// </summary>
        protected const string ExternalSqlQueryElement = "ReceiversQuery";

        /// <summary>
        /// Type of the list.
        /// </summary>
        protected RecordActionListType _recordActionListType = RecordActionListType.Receivers;

        /// <summary>
        /// Name of the result list.
        /// </summary>
        protected string _listName = null;
        
        /// <summary>
        /// For receivers or blacklists, it will be the connection string to the external list;
        /// For Ado, it will be the connexion string of the database;
        /// set to null when receivers or blacklists;
        /// </summary>
        protected string _connectionString = null;
        
        /// <summary>
        /// For receivers or blacklists, it will be the sql query to the external list;
        /// For Ado, it will be the sql query;
        /// set to null when receivers or blacklists;
        /// </summary>
        protected string _sSqlQuery = null;

        /// <summary>
        /// Key in the resource file to store the string.
        /// </summary>
        protected string _resourceId = null;
        
        /// <summary>
        /// Password needed to open the list.
        /// </summary>
        protected string _password = null;        

        /// <summary>
        /// WHere conditions to apply.
        /// </summary>
        protected IncomingRecordConditionCollection _conditions = null;

        /// <summary>
        /// Name of the element this condition beholds to.
        /// </summary>
        internal abstract string ElementName { get; }

        #region Property
        /// <summary>
        /// Gets the name of the list involved by this condition.
        /// </summary>
        public string ListName
        {
            get
            {
                // Ado conditions have no list, so the stored name is hidden even when a value was
                // set through the setter.
                if (_recordActionListType == RecordActionListType.Ado)
                    return null;
                else
                    return _listName;                
            }
            set
            {
                _listName = value;
            }
        }

        /// <summary>
        /// Gets the connection string used to open the external list.
        /// </summary>
        /// <value>A connection string to the external list.</value>
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                _connectionString = value;
            }
        }

        /// <summary>
        /// Gets the sql query used to access the external list.
        /// </summary>
        /// <remarks>The query will be embed inside a subquery of the select.
        /// Note that ideally the query must return on column named [id]. It
        /// is neither mandatory nor currently testable.</remarks>
        public string SqlQuery
        {
            get
            {
                return _sSqlQuery;
            }
            set
            {
                _sSqlQuery = value;
            }
        }

        /// <summary>
        /// Gets or sets the password need to use the list or the database.
        /// </summary>
        /// <value>The password to use to create the new connection string</value>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// Gets the list of conditions to apply on found records.
        /// </summary>
        public IncomingRecordConditionCollection WhereConditions
        {
            get
            {
                if (_conditions == null)
                    _conditions = new IncomingRecordConditionCollection();

                return _conditions;
            }
            set
            {
                _conditions = value;
            }
        }
        #endregion

        /// <summary>
        /// Initialise the condition with the given resource id.
        /// </summary>
        /// <param name="resoourceId">One of the resource id all ending with Fmt.</param>
        protected RecordCondition(string resoourceId)
        {
            _resourceId = resoourceId;
            // Receivers is the default, so a condition built in code and never loaded saves a
            // Receivers data source.
            Type = RecordActionListType.Receivers;
        }

        /// <summary>
        /// From <see cref="object.ToString"/>
        /// </summary>
        /// <returns>A string describing the condition.</returns>
        public override string ToString()
        {
            string sList;
            if (Type == RecordActionListType.Ado)
                sList = Resource.GetString("OptIncActRecordAdo");
            else if (Type == RecordActionListType.Blacklist)
                sList = Resource.GetString("OptIncActRecordBlacklist");
            else
                sList = Resource.GetString("OptIncActRecordReceivers");

            // The resource string identified by _resourceId is a format whose first placeholder
            // receives the localized list kind.
            return string.Format(Resource.GetString(_resourceId), sList);                
        }

        /// <summary>
        /// Replace the contents of the condition with the given node.
        /// </summary>
        /// <param name="node">A node created from the Save member.</param>
        /// <returns>Wether or not the load succeeded.</returns>
        internal override bool Load(XmlNode node)
        {
            XmlElement elem = node as XmlElement;
            if (elem == null)
                return false;

            // WHERE CONDITIONS
            XmlElement where = elem.SelectSingleNode(WhereElement) as XmlElement;
            if (where != null)
                WhereConditions.Load(where);
            
            // LIST INFORMATION
            XmlElement ds = elem.SelectSingleNode(DataSourceElement) as XmlElement;
            if (ds == null)
                return false;
            // An unknown or missing type attribute is read as Receivers, because GetType falls
            // back to that value.
            Type = GetType(ds.GetAttribute(TypeAttribute));

            if (Type != RecordActionListType.Ado)
            {
                XmlElement list = ds.SelectSingleNode(ListElement) as XmlElement;
                if (list == null)
                    return false;

                _listName = list.InnerText;
                // The password, connection string and query of a receivers list or blacklist live
                // in the shared list settings of the owning document, not inside the condition
                // element.
                XmlElement lists = node.OwnerDocument.SelectSingleNode(
                    Type == RecordActionListType.Receivers ? ReceiversElement : BlackListsElement) as XmlElement;
                if (lists == null)
                    return false;
                // The list name is placed inside the quoted XPath predicate as it is, so a name
                // holding a double quote builds a different expression.
                XmlElement node1 = lists.SelectSingleNode(string.Format(DataSourceElementFmt, list.InnerText)) as XmlElement;
                if (node1 == null)
                    return false;

                XmlElement passwordElement = node1.SelectSingleNode(PasswordElement) as XmlElement;
                // A missing password element gives an empty password rather than null, and that
                // value is then used to decrypt the connection string.
                _password = passwordElement == null ? "" : passwordElement.InnerText;

                XmlElement listConnectionStringElement = node1.SelectSingleNode(ExternalConnectionStringElement) as XmlElement;
                if (listConnectionStringElement == null)
                    return false;
                // The connection string is stored encrypted and is kept decrypted in memory from
                // here on.
                _connectionString = List.UnencryptConnectionString(listConnectionStringElement.InnerText, _password);


                XmlElement listSqlQueryElement = node1.SelectSingleNode(ExternalSqlQueryElement) as XmlElement;
                if (listSqlQueryElement == null)
                    return false;
                _sSqlQuery = listSqlQueryElement.InnerText;
            }
            else
            {
                XmlElement passwordElement = ds.SelectSingleNode(PasswordElement) as XmlElement;
                _password = passwordElement == null ? "" : passwordElement.InnerText;

                XmlElement connectionStringElement = ds.SelectSingleNode(ConnectionStringElement) as XmlElement;
                if (connectionStringElement == null)
                    return false;
                // Unlike the list branch, the Ado branch keeps its connection string and query
                // inside the condition's own DataSource element.
                _connectionString = connectionStringElement.InnerText;

                XmlElement sqlQueryElement = ds.SelectSingleNode(SqlQueryElement) as XmlElement;
                if (sqlQueryElement == null)
                    return false;
                _sSqlQuery = sqlQueryElement.InnerText;
            }

            return true;
        }
       
        /// <summary>
        /// Saves the condition (with its subconditions) to an xml node.
        /// </summary>
        /// <param name="parent">The node where the condition should be appended.</param>
        internal override void Save(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;
            XmlElement elem = doc.CreateElement(ElementName);

            // LIST INFORMATION            
            XmlElement ds = doc.CreateElement(DataSourceElement);

            // Only the Ado branch writes the connection string, query and password; receivers
            // lists and blacklists save their name alone, and Load reads the rest back from the
            // shared list settings.
            if (Type == RecordActionListType.Blacklist)
            {
                ds.SetAttribute(TypeAttribute, BlacklistAttributeValue);

                XmlElement list = doc.CreateElement(ListElement);
                list.InnerText = ListName;
                ds.AppendChild(list);
            }
            else if(Type == RecordActionListType.Ado)
            {
                ds.SetAttribute(TypeAttribute, AdoAttributeValue);
                
                XmlElement conStr = doc.CreateElement(ConnectionStringElement);
                // This writes the in-memory value, which Load keeps in its stored encrypted form.
                conStr.InnerText = ConnectionString;
                ds.AppendChild(conStr);

                XmlElement sqlQuery = doc.CreateElement(SqlQueryElement);
                sqlQuery.InnerText = SqlQuery;
                ds.AppendChild(sqlQuery);

                XmlElement password = doc.CreateElement(PasswordElement);
                password.InnerText = Password;
                ds.AppendChild(password);
            }
            else
            {
                ds.SetAttribute(TypeAttribute, ReceiversAttributeValue);

                XmlElement list = doc.CreateElement(ListElement);
                list.InnerText = ListName;
                ds.AppendChild(list);
            }

            elem.AppendChild(ds);

            // WHERE CONDITIONS
            if (WhereConditions.Count > 0)
            {
                XmlElement where = doc.CreateElement(WhereElement);
                WhereConditions.Save(where);
                elem.AppendChild(where);
            }

            parent.AppendChild(elem);
        }

        /// <summary>
        /// Gets or sets the kind of list involved by this condition.
        /// </summary>
        /// <value>Ado, receivers or blacklist.</value>
        public RecordActionListType Type
        {
            get { return _recordActionListType; }
            set { _recordActionListType = value; }
        }

        /// <summary>
        /// Gets the columns in the list used in this condition.
        /// </summary>
        /// <param name="mailing">The <see cref="Mailing"/> object that will help
        /// to guess the columns.</param>
        /// <returns>A <see cref="ColumnDictionary"/> object with all <see cref="ColumnValue"/>.</returns>
        public ColumnDictionary GetColumns(Mailing mailing)
        {
            ColumnDictionary ret;

            if (Type == RecordActionListType.Ado)
            {
                // The connection string is kept encrypted in memory and is decrypted here.
                string decrypt = List.UnencryptConnectionString(ConnectionString, Password);
                ret = mailing.DatabaseManager.GetQueryInfo(decrypt, SqlQuery).Columns;
            }
            else
            {
                List l;
                if (Type == RecordActionListType.Receivers)
                    l = mailing.Receivers[ListName];
                else
                    l = mailing.BlackLists[ListName];

                // A list renamed or removed from the mailing after the condition was saved is
                // reported here rather than returning empty columns.
                if (l == null)
                    throw new ListNotFoundException(ListName);

                ret = mailing.DatabaseManager.GetQueryInfo(l).Columns;
            }

            return ret;
        }

        /// <summary>
        /// Clones the condition.
        /// </summary>
        /// <returns>A strict copy (deep copy) of the condition.</returns>
        public object Clone()
        {
            // MemberwiseClone copies the string fields by reference, which is harmless because
            // strings are immutable; only the Where collection needs its own copy.
            RecordCondition p = (RecordCondition)this.MemberwiseClone();
            p.WhereConditions = (IncomingRecordConditionCollection)this.WhereConditions.Clone();
            return p;
        }

        /// <summary>
        /// Gets the kind of list used.
        /// </summary>
        /// <param name="s">One of the strings representing this information.</param>
        /// <returns>The list type to put in <see cref="Type"/></returns>
        protected static RecordActionListType GetType(string s)
        {
            // The match ignores case, so "ADO" or "Blacklist" in the settings map to the same
            // types as lowercase values.
            if (String.Compare(s, AdoAttributeValue , true)==0)
                return RecordActionListType.Ado;

            if (String.Compare(s, BlacklistAttributeValue, true) == 0)
                return RecordActionListType.Blacklist;

            return RecordActionListType.Receivers;
        }

        /// <summary>
        /// Gets the string representing the list.
        /// </summary>
        /// <param name="t">One of the type list.</param>
        /// <returns>A string representing the list type.</returns>
        protected static string GetType(RecordActionListType t)
        {
            switch (t)
            {
                case RecordActionListType.Ado:
                    return AdoAttributeValue;

                case RecordActionListType.Blacklist:
                    return BlacklistAttributeValue;

                default:
                    return ReceiversAttributeValue;
            }
        }
    }

    /// <summary>
    /// Condition that test record present in a list.
    /// </summary>
    [Serializable]
    public class RecordExistCondition : RecordCondition
    {
        /// <summary>
        /// The resource key must name a format string with one placeholder for the list kind.
        /// </summary>
        public RecordExistCondition() : base("OptIncCondRecPreFmt") { }
        
        /// <summary><see cref="RecordCondition.ElementName"/></summary>
        internal override string ElementName
        {
            get { return RecordPresentElement; }
        }

        /// <summary>
        /// From <see cref="IncomingCondition.Label"/>
        /// </summary>
        public override string Label
        {
            get { return Resource.GetString("OptIncCondRecordPresent"); }
        }
    }

    /// <summary>
    /// Condition that test record not present in a list.
    /// </summary>
    [Serializable]
    public class RecordMissingCondition : RecordCondition
    {
        public RecordMissingCondition() : base("OptIncCondRecAbsFmt") { }
        /// <summary><see cref="RecordCondition.ElementName"/></summary>
        internal override string ElementName
        {
            get { return RecordAbsentElement; }
        }

        /// <summary>
        /// From <see cref="IncomingCondition.Label"/>
        /// </summary>
        public override string Label
        {
            get { return Resource.GetString("OptIncCondRecordAbsent"); }
        }
    }
}
