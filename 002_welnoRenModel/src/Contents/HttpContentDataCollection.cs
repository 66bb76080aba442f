using System.Collections.Generic;
using System.Xml;

namespace welnoRen.Model.Contents
{
  /// <summary>
  /// <para>Represents a collection of HTTP content data objects that are used to send an HTTP request.</para>
  /// </summary>
  [System.Serializable]
  public class HttpContentDataCollection : List<HttpContentData>
  {
    #region Constants

    internal const string SendingElement = "Sending";
    internal const string FieldSetElement = "Fieldset";
    internal const string SingleFieldElement = "Field";
    internal const string PrefixAttribute = "prefix";
    internal const string NameAttribute = "name";
    internal const string MethodAttribute = "method";
    internal const string ValueAttribute = "value";
    internal const string ValuesAttribute = "values";

    internal const string HttpPostMethodValue = "post";
    internal const string HttpUrlMethodValue = "query string";
    internal const string RecordFieldPrefix = "record field:";
    internal const string SessionItemPrefix = "session item:";
    internal const string ServerVariablePrefix = "server variable:";
    internal const string ConstantPrefix = "constant:";

    internal const string RecordFieldsValue = "record fields";
    internal const string SessionItemsValue = "session items";
    internal const string ServerVariablesValue = "server variables";
    #endregion //Constants

    #region Methods
    /// <summary>
    /// <para>
    /// Loads the HTTP header and body elements and the associated collections from the specified XML data element.
    /// </para>
    /// </summary>
    internal bool Load(XmlNode oNode)
    {
      // A null node, a missing "Sending" child or an empty one all leave the collection unchanged
      // and still return true.
      if (oNode == null) 
      {
        // nothing to do
        return true;
      }

      XmlNode oSendNode = oNode.SelectSingleNode(SendingElement);
      if (oSendNode == null)
      { 
        // nothing to do
        return true;
      }

      if (oSendNode.ChildNodes.Count == 0) 
      {
        // nothing to do
        return true;
      }

      // Child names are matched without regard to case. Unknown children and entries whose Load
      // fails are skipped silently.
      for (int i=0; i < oSendNode.ChildNodes.Count; i++) 
      {
        HttpContentData oData = null;

        XmlNode oChild = oSendNode.ChildNodes[i];
        if (string.Compare(FieldSetElement, oChild.Name, true) == 0)
        {
          oData = new HttpContentDataFieldSet ();
        }
        else if (string.Compare(SingleFieldElement, oChild.Name, true) == 0)
        {
          oData = new HttpContentDataSingleField();
        }

        if (oData != null && oData.Load(oChild))
        {
          Add(oData);
        }
      }

      return true;
    }

    /// <summary>
    /// Serializes the HTTP header and body elements and the associated collections into the specified XML element.
    /// </summary>
    internal void Save(XmlElement parent)
    {
      XmlElement oSend = parent.OwnerDocument.CreateElement(SendingElement);
      foreach (HttpContentData oData in this)
      {
        oData.Save(oSend); 
      }
      
      parent.AppendChild(oSend);
    }
    #endregion //methods

    #region GetMethod
    /// <summary>
    /// Case-sensitive match; only "post" maps to Post.
    /// </summary>
    internal static HttpDataMethod GetMethod(string method)
    {
      if (method == HttpPostMethodValue)
      {
        return HttpDataMethod.Post;
      }

      return HttpDataMethod.Url;
    }

    internal static string GetMethod(HttpDataMethod method)
    {
      switch (method)
      {
          case HttpDataMethod.Post:
          return HttpPostMethodValue;

        default:
          return HttpUrlMethodValue;
      }
    }

		#endregion //GetMethod
  }
}
