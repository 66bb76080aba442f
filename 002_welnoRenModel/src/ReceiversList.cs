/*
 * Extends a data-source list with first-name and last-name column bindings and a use-script flag.
 * These are saved as extra child values of the list's data-source element. The constructor copies
 * each account binding into this list's bindings. The column properties read and write the columns
 * of the FirstName and LastName entries.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using welnoRen.Model.Data;

namespace welnoRen.Model
{
	/// <summary>Adds a field to validate the receivers.</summary>
	[Serializable]
	public sealed class ReceiversList : List
	{
        private const string FirstNameFieldElement = "FirstNameField";
        private const string LastNameFieldElement = "LastNameField";
        private const string UseScriptElement = "UseScript";

        private bool useScript;

        /// <summary>Initializes a new instance of the class.</summary>
        public ReceiversList(Mailing mailing, string name, string connectionString, string sqlQuery)
            : this(mailing)
		{
            // Empty strings also raise ArgumentNullException here, while an empty query is
            // accepted. The chained constructor has already copied the bindings by the time these
            // checks run.
            if (string.IsNullOrEmpty(name))
		    {
		        throw new ArgumentNullException("name");
		    }

            if (string.IsNullOrEmpty(connectionString))
		    {
		        throw new ArgumentNullException("connectionString");
            }

            if (sqlQuery == null)
		    {
		        throw new ArgumentNullException("sqlQuery");
            }

            Name = name;
            ConnectionString = connectionString;
            SqlQuery = sqlQuery;
		}

        /// <summary>Initializes a new instance of the class.</summary>
        public ReceiversList(Mailing mailing)
            : base(mailing)
		{
            foreach (KeyValuePair<BindingType, Binding> kv in mailing.Account.Bindings)
            {
                // Each account binding gets its own ColumnBinding entry under the same key in this
                // list.
                Bindings.Add(kv.Key, new ColumnBinding(kv.Value)); 
            }
		}

	    internal override void Save(XmlElement parent)
	    {
	        base.Save(parent);
            XmlHelper node = new XmlHelper(parent);
	        // Runs after base.Save. The element for this list is found by its
	        // HTML-attribute-encoded Name, and the three values below are written under it.
	        XmlHelper helper = new XmlHelper(node.GetNode(string.Format(DataSourceXPathFmt, 
                ActivePlus.Web.HttpUtility.HtmlAttributeEncode(Name)), false) as XmlElement);
            // A missing column is passed as null, and UseScript is stored as "1" or "0".
            helper.SetValue(FirstNameFieldElement, FirstNameColumn == null ? null : FirstNameColumn.Name, true);
            helper.SetValue(LastNameFieldElement, LastNameColumn == null ? null : LastNameColumn.Name, true);
            helper.SetValue(UseScriptElement, UseScript ? "1" : "0", true);
	    }

	    internal override bool Load(XmlNode node)
	    {
	        if (base.Load(node))
			{
				if (!(node is XmlElement))
				{
					return false;
				}
                XmlHelper helper = new XmlHelper(node);
	            // Name bindings are replaced only for keys already present. A missing stored name
	            // becomes a Column with an empty name.
	            if (Bindings.ContainsKey(BindingType.FirstName))
	            {
                    Bindings[BindingType.FirstName] = new ColumnBinding(new Binding(BindingType.FirstName), 
                        new Column(helper.GetValue(FirstNameFieldElement, string.Empty)));
	            }

	            if (Bindings.ContainsKey(BindingType.LastName))
	            {
                    Bindings[BindingType.LastName] = new ColumnBinding(new Binding(BindingType.LastName), 
                        new Column(helper.GetValue(LastNameFieldElement, string.Empty)));
	            }
	            
                // Any stored value other than "0" turns the flag on, and a missing value reads as
                // "0".
                UseScript = helper.GetValue(UseScriptElement, "0") != "0";
			    return true;
	        }
	        else
	        {
	            return false;
	        }
	    }

        /// <summary>Should a script be used to filter lists?</summary>
        public bool UseScript
        {
            get { return useScript; }
            set { useScript = value; }
        }

	    /// <inheritdoc />
	    public override bool IsSortable
	    {
	        // A list filtered by script reports itself as not sortable.
	        get { return !UseScript; }
	    }

	    /// <summary>Gets or sets the name of the columns containing the first name.</summary>
        public Column FirstNameColumn
        {
            get { return Bindings[BindingType.FirstName].Column; }
            // Changes the column on the existing FirstName entry rather than replacing the entry,
            // so Save writes this column's name.
            set { Bindings[BindingType.FirstName].Column = value; }
        }

	    /// <summary>Gets or sets the name of the columns containing the last name.</summary>
        public Column LastNameColumn
        {
            get { return Bindings[BindingType.LastName].Column; }
            set { Bindings[BindingType.LastName].Column = value; }
        }
    }
}
