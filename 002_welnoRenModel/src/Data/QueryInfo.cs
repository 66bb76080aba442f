/*
 * Describes a SQL query against a connection. Populate sends the HTML-encoded query to the
 * project, loads the shared connection details and builds a Table from the returned column list.
 * GetUniqueTableName works on the query text alone. It returns a table name only when the query
 * reads a single table and no letter, digit or comma follows that name.
 */
using System;
using System.Xml;
using ActivePlus.Web;

namespace welnoRen.Model.Data
{
  [Serializable]
  public sealed class QueryInfo : ConnectionStringInfo
  {
    #region Member Variables
    private readonly string _sqlQuery;
    private Table _table;
    #endregion //Member Variables


    #region Construction
    internal QueryInfo(string connectionString, string sqlQuery) : base (connectionString)
    {
      _sqlQuery = sqlQuery;
    }
    #endregion //Construction


    #region Member Methods
    public string GetUniqueTableName ()
    {
      string sqlQuery = SqlQuery;
      if (string.IsNullOrEmpty (sqlQuery))
      {
        return string.Empty;
      }

      // Traced: "SELECT * FROM Customers" gives "Customers" and "SELECT * FROM Orders;" gives
      // "Orders". "... FROM Orders WHERE x=1" and "... FROM a, b" give an empty string, because
      // letters or a comma follow the name.
      int ndxFrom = sqlQuery.IndexOf (" FROM ", StringComparison.OrdinalIgnoreCase);
      if (ndxFrom == -1)
      {
        return string.Empty;
      }
      ndxFrom += " FROM ".Length;

      string s2 = sqlQuery.Substring (ndxFrom);
      int ndx = 0;

      if (s2.Length == 0)
      {
        return string.Empty;
      }

      char beginQuote = s2[0];
      char endQuote;

      int ndxEnd;

      // '[', '`' or '"' opens a quoted name; any other first character means an unquoted name
      // ending at a space, ';' or a line break.
      if (!Char.IsLetterOrDigit (beginQuote) && (beginQuote == '[' || beginQuote == '`' || beginQuote == '"'))
      { 
        if (beginQuote == '[')
        {
          endQuote = ']';
        } 
        else if (beginQuote == '`' || beginQuote == '"')
        {
          endQuote = beginQuote;
        }
        else
        {
          throw new ApplicationException ("Unhandled prefix:" + beginQuote);
        }

        // For "[My Table]", ndx skips the opening bracket and ndxEnd is the closing bracket's
        // index minus one, which is 8. That value is also the name's length, so the result is "My
        // Table".
        ndx++;
        ndxEnd = s2.IndexOf (endQuote,  1) - 1;
      }
      else
      {
        ndxEnd = s2.IndexOfAny (new char[] {' ', ';', '\r', '\n'});
        if (ndxEnd == -1)
        {
          ndxEnd = s2.Length;
        }
      }

      string s4 = (ndxEnd == s2.Length) ? string.Empty : s2.Substring (ndxEnd + 1);

      for (int i = 0; i < s4.Length; i++)
      {
        char c = s4[i];
        if (char.IsLetterOrDigit (c) || c == ',')
        {
          return string.Empty;
        }
      }

      return  s2.Substring (ndx, ndxEnd);
    }
    #endregion //Member Methods


    #region Populate
    internal void Populate(welnoRenClient.IMilProject project)
    {
      string infoQuery = string.Format ("<query type=\"Fields,Infos\"><select>{0}</select></query>", HttpUtility.HtmlEncode (_sqlQuery));
      string infoResult = project.QueryDatabaseInfos (_connectionString, infoQuery);

      XmlHelper helper = new XmlHelper (infoResult);
      XmlElement element = helper.GetElement ("result type=\"Fields,Infos\"");

      LoadFromRootElement (element);

      XmlElement selectElement = (XmlElement)element.SelectSingleNode("select");
      ColumnDictionary columns = new ColumnDictionary ();

      columns.LoadFromParentElement (selectElement);
      // The table is named after the select element's sql attribute.
      _table = new Table (selectElement.GetAttribute ("sql"), columns);
    }
    #endregion //Populate


    #region Member Accessors
    public ColumnDictionary Columns
    {
      get
      {
        // Available only after Populate has created the table.
        return _table.Columns;
      }
    }

    public string SqlQuery
    {
      get
      {
        return _sqlQuery;
      }
    }
    #endregion //Member Accessors
  }
}
