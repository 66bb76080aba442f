using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model.Data
{
  /// <summary>
  /// Columns keyed by name, ignoring case, in the order the data source gave them.
  /// </summary>
  [Serializable]
  public class ColumnDictionary : Dictionary<string, Column>
  {
    #region Construction
    public ColumnDictionary() : base (StringComparer.OrdinalIgnoreCase)
    {
    }

    /// <summary>
    /// Needed by binary deserialization of the dictionary.
    /// </summary>
    public ColumnDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
    #endregion


    #region Member Methods
    /// <summary>
    /// Adds the "column" children of a table or select element of the engine's database
    /// answer, each as &lt;column name=".." type=".."/&gt; where type is a FieldType.WelnorenType
    /// name such as "VarWChar". A repeated name makes Add throw.
    /// </summary>
    internal void LoadFromParentElement (XmlElement parent)
    {
      foreach (XmlElement element in parent.SelectNodes ("column"))
      {
        string name = element.GetAttribute ("name");
        Add (name, new Column (name, new FieldType (element.GetAttribute ("type"))));
      }
    }

    public IList<Column> GetAll ()
    {
      return new List<Column> (Values);
    }

    public StringCollection GetNames ()
    {
      StringCollection names = new StringCollection ();
      foreach (string name in Keys)
      {
        names.Add (name);
      }
      return names;
    }

    /// <summary>
    /// Gives the first column whose name, ignoring case, is the default name of the binding's
    /// column (the "EmailField", "FirstNameField", ... resource) or the binding name itself,
    /// such as "Email"; null when there is none.
    /// </summary>
    public Column FindKnownColumn (BindingType type)
    {
      string defaultName = Resource.GetString (type + "Field");
      foreach (Column column in Values)
      {
        if (string.Compare (column.Name, defaultName, true) == 0 || string.Compare (column.Name, type.ToString (), true) == 0)
        {
          return column;
        }
      }
      return null;
    }
    #endregion
  }
}
