/*
 * Adds the database's tables to the connection-string details. Populate loads them from either a
 * Tables,Infos query or an All query that also returns columns.
 */
using System;
using System.Xml;

namespace welnoRen.Model.Data
{
  [Serializable]
  public class DatabaseInfo : ConnectionStringInfo
  {
    #region Member Variables
    private readonly TableDictionary _tables;
    #endregion //Member Variables


    #region Construction
    internal DatabaseInfo (string connectionString) : base (connectionString)
    {
      _tables = new TableDictionary ();
    }

    internal void Populate (welnoRenClient.IMilProject project, bool getTablesOnly)
    {
      // Cleared first so that a repeated Populate replaces the tables instead of merging them.
      _tables.Clear ();

      string queryType = getTablesOnly ? "Tables,Infos" : "All";
      XmlHelper helper = new XmlHelper (project.QueryDatabaseInfos (_connectionString, String.Format ("<query type=\"{0}\" />", queryType)));

      XmlElement rootElement = helper.GetElement (String.Format ("result type=\"{0}\"", queryType));
      LoadFromRootElement (rootElement);

      XmlElement tablesElement = (XmlElement) rootElement.SelectSingleNode ("tables");
      XmlNodeList tableNodeList = tablesElement.SelectNodes ("table");
      if (tableNodeList != null)
      {
        foreach (XmlElement tableElement in tableNodeList)
        {
          string name = tableElement.GetAttribute ("name");

          ColumnDictionary columns = new ColumnDictionary ();
          if (!getTablesOnly)
          {
            columns.LoadFromParentElement (tableElement);
          }

          Table table = new Table (name, columns);
          // In full mode, tables reported without columns are dropped; in tables-only mode every
          // table is kept with an empty column dictionary. A repeated table name makes Add throw.
          if (table.Columns.Count > 0 || getTablesOnly)
          { 
            _tables.Add (name, table);
          }
        }
      }
    }
    #endregion //Construction


    #region Member Accessors
    public TableDictionary Tables
    {
      get
      {
        return _tables;
      }
    }
    #endregion //Member Accessors
  }
}
