/*
 * Holds a connection string together with the details the project reports about it. Populate sends
 * an Infos query through the project. LoadFromRootElement reads the original connection string,
 * provider, source and quoting characters from the result, and derives an encrypted form and a
 * password from the connection string. DatabaseInfo and QueryInfo reuse LoadFromRootElement with
 * their own queries, so the accessors hold loaded values only after a Populate method has run.
 */
using System;
using System.Xml;

namespace welnoRen.Model.Data
{
  [Serializable]
  public class ConnectionStringInfo
  {
    #region Member Variables
    /// <summary>
    /// Protected so that subclasses can pass it to QueryDatabaseInfos in their own Populate
    /// methods.
    /// </summary>
    protected string _connectionString;

    private string _originalConnectionString;
    private string _encryptedConnectionString;
    private string _password;
    private string _provider;
    private ConnectionStringSource _source;
    private char _beginQuoteChar;
    private char _endQuoteChar;
    #endregion //Member Variables


    #region Construction
    internal ConnectionStringInfo (string connectionString)
    {
      _connectionString = connectionString;
    }

    internal void Populate (welnoRenClient.IMilProject project)
    {
      XmlHelper helper = new XmlHelper (project.QueryDatabaseInfos (_connectionString, "<query type=\"Infos\" />"));

      LoadFromRootElement (helper.GetElement ("result type=\"Infos\""));
    }
    #endregion //Construction


    #region Methods

    /// <summary>
    /// Wraps a name in the quoting characters, so "Orders" becomes "[Orders]" when they are '[' and
    /// ']'.
    /// </summary>
    public string GetQuotedValue (string name)
    {
      return String.Format ("{0}{1}{2}", _beginQuoteChar, name, _endQuoteChar);
    }

    #endregion //Methods


    #region Member Accessors

    public string ConnectionString
    {
      get
      {
        return _connectionString;
      }
    }

    public string EncryptedConnectionString
    {
      get
      {
        return _encryptedConnectionString;
      }
    }

    public string Password
    {
      get
      {
        return _password;
      }
    }

    public string OriginalConnectionString
    {
      get
      {
        return _originalConnectionString;
      }
    }

    public string Provider
    {
      get
      {
        return _provider;
      }
    }

    public char BeginQuoteChar
    {
      get
      {
        return _beginQuoteChar;
      }
    }

    public char EndQuoteChar
    {
      get
      {
        return _endQuoteChar;
      }
    }

    public ConnectionStringSource Source
    {
      get
      {
        return _source;
      }
    }

    #endregion //Member Accessors


    #region Private Helper Methods
    protected void LoadFromRootElement (XmlElement rootElement)
    {
      // Each of connectString, provider, source and quotingChars must be present; a missing
      // element makes the InnerText access throw.
      XmlElement connectStringElement = (XmlElement) rootElement.SelectSingleNode ("connectString");
      _originalConnectionString = connectStringElement.InnerText;

      XmlElement providerElement = (XmlElement) rootElement.SelectSingleNode ("provider");
      _provider = providerElement.InnerText;

      XmlElement sourceElement = (XmlElement) rootElement.SelectSingleNode ("source");
      _source = new ConnectionStringSource (sourceElement.InnerText);

      string sQuotingChars = ((XmlElement) rootElement.SelectSingleNode ("quotingChars")).InnerText;
      // Only a three-character value is used, taking its first and last characters; any other
      // length leaves both quote characters at the default char.
      if (sQuotingChars.Length == 3)
      {
        _beginQuoteChar = sQuotingChars[0];
        _endQuoteChar = sQuotingChars[2];
      }

      // The encrypted form and the password come from the connection string this object was built
      // with, not from the original one read above.
      List.EncryptConnectionString (_connectionString, out _encryptedConnectionString, out _password);
    }
    #endregion //Private Helper Methods
  }
}
