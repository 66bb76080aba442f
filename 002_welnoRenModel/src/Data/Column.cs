using System;

namespace welnoRen.Model.Data
{
  /// <summary>
  /// A column of a table or query result. A column made from a name alone, as a list binding
  /// is, has no type.
  /// </summary>
  [Serializable]
  public class Column
  {
    #region Member Variables
    private readonly string _name;
    private readonly FieldType _type;
    #endregion //Member Variables


    #region Construction
    public Column (string name) : this (name, null)
    {
    }

    internal Column (string name, FieldType type)
    {
      _name = name;
      _type = type;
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

    public FieldType Type
    {
      get
      {
        return _type;
      }
    }

    /// <summary>
    /// Whether the column may be emptied. The engine's answer does not say, and the engine lets
    /// every field of a list be empty, so every column may.
    /// </summary>
    public bool Nullable
    {
      get
      {
        return true;
      }
    }
    #endregion //Member Accessors

    /// <summary>
    /// The column's name, as callers that write a column into a text expect.
    /// </summary>
    public override string ToString ()
    {
      return _name;
    }
  }
}
