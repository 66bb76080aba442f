/*
 * Stores one field-set entry of an HTTP content's sending list, where the kind of value object
 * (record fields, session items or server variables) stands for a whole group of values rather
 * than one field. Save writes the entry as a Fieldset element carrying method, prefix and values
 * attributes. Load lets the base class read the method, then rebuilds the value object from the
 * values attribute.
 */
using System.Xml;

namespace welnoRen.Model.Contents
{
  /// <summary>
  /// <para>Represents the data object that can be sent when requesting the contents of an HTTP request.</para>
  /// </summary>
  [System.Serializable]
  public class HttpContentDataFieldSet : HttpContentData
  {
    #region MemberVariables
    protected string _sPrefix;
    protected FieldSetValue _oValue;
    #endregion MemberVariables

    #region Constructor
    public HttpContentDataFieldSet() 
    {
      // A new field set sends record fields until Value or Load replaces it.
      _oValue = new RecordFieldsValue ();
    }

    #region Save
    internal override void Save(XmlElement parent)
    {
      XmlElement node = parent.OwnerDocument.CreateElement (HttpContentDataCollection.FieldSetElement);

      node.SetAttribute (HttpContentDataCollection.MethodAttribute, HttpContentDataCollection.GetMethod (_oMethod));
      node.SetAttribute (HttpContentDataCollection.PrefixAttribute, NamePrefix);

      // The values attribute follows the runtime type of Value; for any other type, including
      // null, it is left out, and Load then returns false for that element.
      if (Value is RecordFieldsValue)
      {
        node.SetAttribute (HttpContentDataCollection.ValuesAttribute, HttpContentDataCollection.RecordFieldsValue);
      }
      else if (Value is SessionItemsValue)
      {
        node.SetAttribute (HttpContentDataCollection.ValuesAttribute, HttpContentDataCollection.SessionItemsValue);
      }
      else if (Value is ServerVariablesValue)
      {
        node.SetAttribute (HttpContentDataCollection.ValuesAttribute, HttpContentDataCollection.ServerVariablesValue);
      }

      parent.AppendChild (node);
    }
    #endregion //Save

    #region Load
    internal override bool Load(XmlNode node)
    {
      if (!base.Load (node))
      {
        return false;
      }

      XmlElement element = node as XmlElement;

      if (element == null)
      {
        return false;
      }

      NamePrefix = element.GetAttribute ("prefix");

      string valuesAttrib = element.GetAttribute (HttpContentDataCollection.ValuesAttribute);
      // Matching ignores case, so "Record Fields" loads the same as "record fields"; an unknown or
      // missing values attribute returns false, and the collection skips the entry.
      if (string.Compare (valuesAttrib, HttpContentDataCollection.RecordFieldsValue, true) == 0)
      {
        _oValue = new RecordFieldsValue ();
      }
      else if (string.Compare (valuesAttrib, HttpContentDataCollection.ServerVariablesValue, true) == 0)
      {
        _oValue = new ServerVariablesValue ();
      }
      else if (string.Compare (valuesAttrib, HttpContentDataCollection.SessionItemsValue, true) == 0)
      {
        _oValue = new SessionItemsValue ();
      }
      else
      {
        return false;
      }

      return true;
    }

    #endregion //Load

    #region ToString
    public override string ToString()
    {
      if (Value == null)
      {
        return null;
      }

      return Value.Label;
    }


    #endregion //ToString

    #region Clone
    public override object Clone()
    {
      // Shallow copy: the clone shares the same FieldSetValue object as the original.
      return MemberwiseClone();
    }
    #endregion //Clone

    #endregion //Constructor

    #region Accessors

    #region Value
    /// <summary>
    /// Gets or sets the collection of <see cref="FieldSetValue"/> for this HTTP content object.
    /// </summary>
    public FieldSetValue Value
    {
      get
      {
        return _oValue;
      }
      set
      {
        _oValue = value;
      }
    }
    #endregion

    #endregion //Accessors
  }
}
