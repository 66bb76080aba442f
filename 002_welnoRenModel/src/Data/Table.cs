/*
 * Pairs a table name with its column dictionary; TableDictionary keys these tables by name for
 * DatabaseInfo.
 */
using System;
using System.Collections.Generic;

namespace welnoRen.Model.Data
{
  [Serializable]
  public class Table
  {
    #region Member Variables
    private readonly string _name;
    private readonly ColumnDictionary _columns;
    #endregion //Member Variables


    #region Construction
    public Table (string name, ColumnDictionary columns)
    {
      _name = name;
      _columns = columns;
    }
    #endregion //Construction


    #region Member Accessors
    public string Name
    {
      get
      {
        return _name;
      }
    }

    public ColumnDictionary Columns
    {
      get
      {
        return _columns;
      }
    }
    #endregion //Member Accessors
  }


  [Serializable]
  public class TableDictionary : Dictionary<string, Table>
  {
    #region Construction
    public TableDictionary()
		{
		}

		/// <summary>
		/// Lets binary deserialization rebuild the dictionary, since Dictionary restores its
		/// contents through this constructor signature.
		/// </summary>
		public TableDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
		{
		}
    #endregion
  }
}
