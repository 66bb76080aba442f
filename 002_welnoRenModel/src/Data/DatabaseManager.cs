/*
 * Gives access to database details for one mailing. Each method builds a ConnectionStringInfo,
 * DatabaseInfo, QueryInfo or ConnectionStringSource and fills it from the mailing's MilProject.
 * Nothing is cached, so every call queries the project again.
 */
using System.Xml;

namespace welnoRen.Model.Data
{
  public sealed class DatabaseManager
  {
    #region MemberVariables
    private readonly Mailing _mailing;
    #endregion //MemberVariables


    #region Construction
    internal DatabaseManager (Mailing mailing)
    {
      _mailing = mailing;
    }
    #endregion //Construction


    #region Member Methods
    public ConnectionStringInfo GetConnnectionStringInfo (string connectionString)
    {
      ConnectionStringInfo info = new ConnectionStringInfo (connectionString);
      info.Populate (_mailing.MilProject);

      return info;
    }

    public ConnectionStringSource GetConnectionStringSource (string connectionString)
    {
      XmlHelper helper = new XmlHelper (_mailing.MilProject.QueryDatabaseInfos (connectionString, "<query type=\"Source\" />"));
      // The result must contain a source element under the Source result; otherwise the InnerText
      // access throws.
      XmlElement sourceElement = (XmlElement) helper.GetElement ("result type=\"Source\"").SelectSingleNode ("source");
      return new ConnectionStringSource (sourceElement.InnerText);
    }

    public DatabaseInfo GetDatabaseInfo (List list, bool getTablesOnly)
    {
      return GetDatabaseInfo (list.ConnectionString, list.Password, getTablesOnly);
    }

    public DatabaseInfo GetDatabaseInfo (string connectionString, string password, bool getTablesOnly)
    {
      // The stored connection string is decrypted with the password and then completed for this
      // mailing before the database is queried.
      string decryptedConnectionString = List.UnencryptConnectionString (connectionString, password);
      string fullConnectionString = Common.GetFullConnectionString (decryptedConnectionString, _mailing);

      DatabaseInfo info = new DatabaseInfo (fullConnectionString);
      info.Populate (_mailing.MilProject, getTablesOnly);

      return info;
    }

    public QueryInfo GetQueryInfo (List list)
    {
      // Uses the list's stored connection string and SQL query as they are.
      return GetQueryInfo (list.ConnectionString, list.SqlQuery);
    }

    public QueryInfo GetQueryInfo (string connectionString, string sqlQuery)
    {
      QueryInfo info = new QueryInfo (connectionString, sqlQuery);
      info.Populate (_mailing.MilProject);

      return info;
    }
    #endregion //Member Methods
  }
}
