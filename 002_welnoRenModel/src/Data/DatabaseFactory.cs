/*
 * Opens a writable ADO recordset for a list query and appends email rows to it. The constructor
 * resolves the connection string and SQL through DatabaseManager. The Recordset property then
 * opens the connection and the query on first use, and FillRecordset adds one row per entry.
 * Dispose closes and releases the recordset first, then the connection.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using ActivePlus.Text;
using ActivePlus.Web;
using ADODB;
using Connection = ADODB.Connection;

namespace welnoRen.Model.Data
{
  public sealed class DatabaseFactory : IDisposable
  {
    #region Member Variables
    private Connection _connection;
    private ADODB.Recordset _recordset;

    private readonly QueryInfo _queryInfo;
    #endregion //Member Variables

    #region Construction
    public DatabaseFactory (Mailing mailing, string connectionString, string query)
    {
      if (mailing == null)
      {
        throw new ArgumentNullException ("mailing");
      }

      if (connectionString == null)
      {
        throw new ArgumentNullException ("connectionString");
      }

      if (connectionString.Length == 0)
      {
        throw new ArgumentOutOfRangeException ("connectionString");
      }

      DatabaseManager mgr = new DatabaseManager (mailing);
      // Queries the project immediately; the resulting QueryInfo supplies both the SQL and the
      // connection string used later when opening.
      _queryInfo = mgr.GetQueryInfo (connectionString, query);
    }
    #endregion //Construction


    #region Private methods

    #region DeleteAccessDB
    public static void DeleteAccessDB (FileInfo f)
    {
      f.Delete ();
      f.Refresh ();

      string basename = f.FullName;
      // Also deletes the lock file beside the database, so deleting list.mdb removes list.ldb as
      // well; the path must contain a dot, or Substring throws.
      int dotIndx = basename.LastIndexOf (".");

      // Remove .ldb files
      FileInfo f2 = new FileInfo (basename.Substring (0, dotIndx) + ".ldb");
      f2.Delete ();
    }
    #endregion //DeleteAccessDB

    #region FillDatabase
    /// <summary>
    /// The collection must hold DictionaryEntry items whose Value is the email string. Each entry
    /// becomes one row committed by its own Update, and the return value counts the entries added.
    /// </summary>
    public int FillRecordset (ICollection list, string emailField, string firstNameField,
      string lastNameField, bool parseNames, bool lastUpper)
    {
      int cnt = 0;

      // Field objects are looked up once by name; the first access to Recordset here opens the
      // connection and the query if they are not open yet.
      ADODB.Field oEmail = Recordset.Fields[emailField];
      ADODB.Field oFirstName = Recordset.Fields[firstNameField];
      ADODB.Field oLastName = Recordset.Fields[lastNameField];

      foreach (DictionaryEntry entry in list)
      {
        Recordset.AddNew (Type.Missing, Type.Missing);
        oEmail.Value = entry.Value;

        if (parseNames)
        {
          string firstName = null, lastName = null;
          // Name columns are written only when a first and last name can be extracted from the
          // address; otherwise they keep their default for the new row.
          if (EmailAddressUtility.ExtractFirstLastName ((string) entry.Value, ref firstName, ref lastName))
          {
            if (lastUpper)
            {
              // With lastUpper set, a last name of "smith" is stored as "SMITH".
              lastName = lastName.ToUpper ();
            }
            else
            {
              lastName = StringUtility.ModifyFirstLetterCase (lastName, false);
            }
            oFirstName.Value = StringUtility.ModifyFirstLetterCase (firstName, false);
            oLastName.Value = lastName;
          }
        }

        Recordset.Update (Type.Missing, Type.Missing);
        cnt++;
      }

      return cnt;
    }
    #endregion //FillDatabase
    #endregion //Private methods


    #region Member Accessors
    private Connection Connection
    {
      get
      {
        if (_connection == null)
        {
          OpenConnection ();
        }

        return _connection;
      }
    }

    public ADODB.Recordset Recordset
    {
      get
      {
        if (_recordset == null)
        {
          _recordset = new RecordsetClass ();
          // A static cursor with optimistic locking allows the AddNew and Update calls in
          // FillRecordset.
          _recordset.Open (_queryInfo.SqlQuery, Connection, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, 0);
        }

        return _recordset;
      }
    }
    #endregion //Member Accessors


    #region Private Helper Methods

    #region CloseConnection
    private static void CloseConnection (ref Connection oConn)
    {
      if (oConn != null)
      {
        // A State of 0 means closed; errors while closing are ignored so the COM object is still
        // released and the field reset.
        try
        {
          if (oConn.State != 0)
          {
            // Close the connection
            oConn.Close ();
          }
        }
        catch
        {
        }

        if (Marshal.IsComObject (oConn)) Marshal.ReleaseComObject (oConn);
        // Because the argument is passed by ref, this clears the caller's field, so a later access
        // creates and opens a fresh object.
        oConn = null;
      }

    }
    #endregion //CloseConnection

    #region CloseRecordset
    private static void CloseRecordset (ref ADODB.Recordset oRst)
    {
      if (null != oRst)
      {
        try
        {
          if (oRst.State != 0)
          {
            // Close the recordset
            oRst.Close ();
          }
        }
        catch
        {
        }

        if (Marshal.IsComObject (oRst)) Marshal.ReleaseComObject (oRst);
        oRst = null;
      }
    }
    #endregion //CloseRecordset


    #region OpenConnection
    private void OpenConnection ()
    {
      if (_connection == null)
      {
        _connection = new ConnectionClass ();
      }

      if (_connection.State == (int) ObjectStateEnum.adStateClosed)
      {
        _connection.Open (_queryInfo.ConnectionString, string.Empty, string.Empty, 0);
      }
    }
    #endregion //OpenConnection

    #endregion //Private Helper Methods


    #region IDisposable Members

    public void Dispose()
    {
      if (_recordset != null)
      {
        CloseRecordset(ref _recordset);
      }

      if (_connection != null)
      {
        CloseConnection(ref _connection);
      }
    }

    #endregion
  }
}
