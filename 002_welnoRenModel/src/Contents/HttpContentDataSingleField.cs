/*
 * Stores one named value in an HTTP content's sending list and converts it to and from a Field XML
 * element. The kind of value is encoded as a text prefix before a colon in the value attribute.
 * Save writes, for example, "record field:" followed by the field name, and Load splits the
 * attribute at the first colon to choose the value class. NamePrefix travels in the name
 * attribute, and ToString formats the value with a resource string for each value kind.
 */
using System.Xml;
using welnoRen.Resources;

namespace welnoRen.Model.Contents
{
  /// <summary>
  /// <para>Represents a single data value that can be sent when requesting the contents of an HTTP request.</para>
  /// </summary>
  [System.Serializable]
  public class HttpContentDataSingleField : HttpContentData
  {
    #region Member Variables
    protected string _sName;
    protected SingleFieldValue _oValue;
    #endregion //Member Variables

    #region Construction
    public HttpContentDataSingleField() 
    {
      // A new field defaults to a record field value until Value or Load sets another one.
      _oValue = new RecordFieldValue ();
    }
    #endregion //Construction


    #region Member Accessors
    /// <summary>
    /// Gets or sets the <see cref="SingleFieldValue"/> object for this HTTP content data object.
    /// </summary>
    public SingleFieldValue Value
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
    #endregion //Member Accessors

    #region Save
    internal override void Save(XmlElement parent)
    {
      XmlElement node = parent.OwnerDocument.CreateElement (HttpContentDataCollection.SingleFieldElement);

      node.SetAttribute (HttpContentDataCollection.MethodAttribute, HttpContentDataCollection.GetMethod (_oMethod));
      // The name attribute carries NamePrefix, and Load reads it back into the same property.
      node.SetAttribute (HttpContentDataCollection.NameAttribute, NamePrefix);

      // Each branch writes the prefix followed by the payload, so a record field Email gives
      // "record field:Email". A Value of any other type, or null, writes no value attribute, and
      // that element then fails to load.
      if (Value is RecordFieldValue)
      {
        node.SetAttribute (HttpContentDataCollection.ValueAttribute, HttpContentDataCollection.RecordFieldPrefix + ((RecordFieldValue) Value).Field);
      }
      else if (Value is SessionItemValue)
      {
        node.SetAttribute (HttpContentDataCollection.ValueAttribute, HttpContentDataCollection.SessionItemPrefix + ((SessionItemValue) Value).Value);
      }
      else if (Value is ServerVariableValue)
      {
        node.SetAttribute (HttpContentDataCollection.ValueAttribute, HttpContentDataCollection.ServerVariablePrefix + ((ServerVariableValue) Value).Variable);
      }
      else if (Value is SingleConstantValue)
      {
        node.SetAttribute (HttpContentDataCollection.ValueAttribute, HttpContentDataCollection.ConstantPrefix + ((SingleConstantValue) Value).Value);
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

      NamePrefix = element.GetAttribute (HttpContentDataCollection.NameAttribute);

      string valueAttrib = element.GetAttribute (HttpContentDataCollection.ValueAttribute);

      // Only the first colon splits, so "constant:a:b" gives prefix "constant:" and value "a:b".
      // With no colon, ndx is -1, the prefix is empty and the value is the whole string, which
      // matches no prefix, so Load returns false.
      int ndx = valueAttrib.IndexOf (":");
      string prefix = valueAttrib.Substring (0, ndx + 1);
      string value = valueAttrib.Substring (ndx + 1);

      // Prefix comparisons ignore case; the payload after the colon is kept exactly as written.
      if (string.Compare (prefix, HttpContentDataCollection.RecordFieldPrefix, true) == 0)
      {
        _oValue = new RecordFieldValue ();
        ((RecordFieldValue) Value).Field = value;
      }
      else if (string.Compare (prefix, HttpContentDataCollection.ServerVariablePrefix, true) == 0)
      {
        _oValue = new ServerVariableValue ();
        ((ServerVariableValue) Value).Variable = value;
      }
      else if (string.Compare (prefix, HttpContentDataCollection.SessionItemPrefix, true) == 0)
      {
        _oValue = new SessionItemValue();
        ((SessionItemValue) Value).Value = value;
      }
      else if (string.Compare (prefix, HttpContentDataCollection.ConstantPrefix, true) == 0)
      {
        _oValue = new SingleConstantValue ();
        ((SingleConstantValue) Value).Value = value;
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

      if (Value is RecordFieldValue)
      {
        RecordFieldValue field = (RecordFieldValue) Value;
        return string.Format (Resource.GetString ("RecordFieldStringFmt"), field.Field);
      }

      if (Value is SessionItemValue)
      {
        SessionItemValue session = (SessionItemValue) Value;
        return string.Format (Resource.GetString ("SessionItemStringFmt"), session.Value);
      }

      if (Value is ServerVariableValue)
      {
        ServerVariableValue serverVariable = (ServerVariableValue) Value;
        return string.Format (Resource.GetString ("ServerVariableStringFmt"), serverVariable.Variable);
      }

      if (Value is SingleConstantValue)
      {
        SingleConstantValue constantValue = (SingleConstantValue) Value;
        return string.Format (Resource.GetString ("ConstantStringFmt"), constantValue.Value);
      }

      // Value types without a matching branch have no display text.
      return null;
    }

    #endregion //ToString

    #region Clone
    public override object Clone()
    {
      // Shallow copy: the clone shares the same SingleFieldValue object, so changing that object's
      // fields affects both copies.
      return  MemberwiseClone();
    }
    #endregion //Clone
  }
}
