using System;
using System.Xml;
using ActivePlus.Web;
using welnoRen.Model.Exceptions;
using welnoRen.Model.Properties;

namespace welnoRen.Model.Contents
{
  #region Enumerations

  /// <summary>
  /// <para>Specifies the possible modes for selecting data when sending an HTTP request.</para>
  /// <para>A value of <see cref="FormUrlEncoded"/> indicates that form values are passed in the query string.</para>
  /// <para>A value of <see cref="MultiPartFormData"/> indicates that form values are sent in the HTTP request body.</para>
  /// </summary>
  public enum HttpEncoding
  {
    /// <summary>
    /// Specifies that form values are passed in the query string.
    /// </summary>
    FormUrlEncoded, 

    /// <summary>
    /// Specifies that form values are sent in the HTTP request body.
    /// </summary>
    MultiPartFormData 
  }

  /// <summary>
  /// <para>Specifies the possible settings for the HTTP form http encoding settings for an <see cref="HttpContent"/> object.</para>
  /// <para>A value of <see cref="Url"/> instructs this <see cref="HttpContent"/> object to use encoded URLs or form query strings
  /// during the handling of this <see cref="HttpContent"/>.</para>
  /// <para>A value of <see cref="Post"/> instructs this <see cref="HttpContent"/> object to use the default HTML form encoding
  /// during the handling of this <see cref="HttpContent"/>.</para>
  /// </summary>
  public enum HttpDataMethod
  {
    /// <summary>
    /// Specifies the use of an encoded URL (form query string) to handle the associated <see cref="HttpContent"/>.
    /// </summary>
    Url, 

    /// <summary>
    /// Specifies the use of the default HTML form encoding to handle the associated <see cref="HttpContent"/>.
    /// </summary>
    Post
  }
  #endregion //Enumerations


  /// <summary>
  /// <para>Represents a source for an HTTP response, with the capability of adding special mail merge tags to the content.</para>
  /// </summary>
  [System.Serializable]
  public sealed class HttpContent : Content
  {
    #region Member Variables
    /// <summary>
    /// Form encoding, credentials, charset and sent fields are kept in the mailing XML under
    /// HttpElement.
    /// </summary>
    private HttpEncoding _encoding;
    private HttpContentDataCollection _data;
    private string _userName;
    private string _userPassword;

    private Charset _charset;

    /// <summary>
    /// Not serialized, so it is rebuilt on first use after deserialization.
    /// </summary>
    [NonSerialized]
    private CharsetManager _charsetManager;
    #endregion //Member Variables


    #region Construction
    public HttpContent () : base (FileContentType.Http)
    {
    }
    #endregion // Construction


    #region Member Accessors
    /// <summary>
    /// Gets the CharsetMangager for this content.
    /// </summary>
    public CharsetManager CharsetManager
    {
      get
      {
        if (_charsetManager == null)
        {
          _charsetManager = new CharsetManager ();
        }

        return _charsetManager;
      }
    }

    /// <summary>
    /// Gets the HTTP response data.
    /// </summary>
    public HttpContentBytes GetData (Mailing mlg)
    {
      return new HttpContentBytes(Name, mlg);
    }

    #endregion //Member Accessors
    
    /// <summary>
    /// Falls back to ContentTypeHttpValue when no content type is stored.
    /// </summary>
    public override string ContentType
    {
      get
      {
        if (string.IsNullOrEmpty (base.ContentType))
        {
          return ContentTypeHttpValue;
        }
        return base.ContentType;
      }
    }

    #region UserName
    /// <summary>
    /// Gets or sets the user name used to connect to the HTTP server during the handling of this HTTP content.
    /// </summary>
    public string UserName
    {
      get
      {
        return _userName;
      }
      set
      {
        _userName = value;
      }
    }
    #endregion //UserName
    
    #region UserPassword
    /// <summary>
    /// Gets or sets the user password used to connect to the HTTP server during the handling of this HTTP content.
    /// </summary>
    public string UserPassword
    {
      get
      {
        return _userPassword;
      }
      set
      {
        _userPassword = value;
      }
    }
    #endregion //UserPassword

    #region Data
    /// <summary>
    /// Gets the collection of HTTP content data objects associated with this HTTP content object.
    /// </summary>
    public HttpContentDataCollection Data
    {
      get
      {
        if (_data == null)
        {
          _data = new HttpContentDataCollection ();
        }

        return _data;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException ();
        }

        _data = value;
      }
    }
    #endregion // Data

    #region FormEncoding
    /// <summary>
    /// <para>Gets or sets the encoding mode for sending an HTTP request.</para>
    /// <para>The value of this property is of type <see cref="HttpEncoding"/>.</para>
    /// </summary>
    public HttpEncoding FormEncoding
    {
      get
      {
        return _encoding;
      }
      set
      {
        _encoding = value;
      }
    }
    #endregion //FormEncoding

    #region FieldsCharset
    /// <summary>
    /// <para>Gets or sets the charset of the fields for this HTTP content.</para>
    /// </summary>
    public Charset FieldsCharset
    {
      // Defaults lazily to the manager's default charset when none is set.
      get
      {
        if (_charset == null)
        {
          _charset = this.CharsetManager.GetDefaultCharset ();
        }

        return _charset;
      }
      set
      {
        _charset = value;
      }
    }

    /// <summary>
    /// <para>Gets the default charset for this HTTP content.</para>
    /// </summary>
    public Charset GetFieldsCharset()
    {
      return this.CharsetManager.GetDefaultCharset();
    }
    #endregion //FieldsCharset
    
    #region Clone
    /// <summary>
    /// The copy gets its own list, but the entries themselves are shared with this object.
    /// </summary>
    public override object Clone()
    {
      HttpContent content = (HttpContent) base.Clone();
      content.Data = new HttpContentDataCollection ();

      foreach (HttpContentData data in Data)
      {
        content.Data.Add (data);
      }

      return content;
    }
    #endregion //Clone

    #region Load
    /// <summary>
    /// Returns false when base.Load fails. Returns true when no HTTP element exists; in that case
    /// only the HTTP settings are skipped.
    /// </summary>
    internal override bool Load (XmlNode node)
    {
      if (base.Load (node))
      {
        XmlElement httpNode = node.SelectSingleNode (HttpElement) as XmlElement;
        if (httpNode != null)
        {
          XmlHelper helper = new XmlHelper (httpNode);

          UserName = helper.GetValue (UserNameElement, string.Empty);
          UserPassword = helper.GetValue (UserPasswordElement, string.Empty);
          // The charset name goes through its code page, so an unknown name resolves to whatever
          // the manager maps that code page to.
          int codePage = this.CharsetManager.GetCodePageFromCharset (helper.GetValue (CharsetElement, string.Empty));
          FieldsCharset = this.CharsetManager.GetCharsetFromCodePage(codePage);
          FormEncoding = GetFormEncoding (helper.GetValue (EncodingTypeElement, string.Empty));

          Data.Load (httpNode);
        }
      }
      else
      {
        return false;
      }

      return true;
    }
    #endregion //Load

    #region Save
    /// <summary>
    /// The user name and password are written only when non-empty; the charset, encoding type and
    /// send list are always written.
    /// </summary>
    internal override void Save (XmlElement parent)
    {
      XmlElement node = PreSave (parent);
      XmlHelper helper = new XmlHelper (node);

      XmlElement httpNode = (XmlElement) helper.Rebuild (HttpElement);

      XmlDocument doc = parent.OwnerDocument;

      if (! string.IsNullOrEmpty (UserName))
      {
        XmlElement userNameNode = doc.CreateElement (UserNameElement);
        userNameNode.InnerText = UserName;
        httpNode.AppendChild (userNameNode);
      }

      if (! string.IsNullOrEmpty (UserPassword))
      {
        XmlElement userPasswordNode = doc.CreateElement (UserPasswordElement);
        userPasswordNode.InnerText = UserPassword;

        if (httpNode != null) httpNode.AppendChild(userPasswordNode);
      }

      XmlElement charsetNode = doc.CreateElement (CharsetElement);
      charsetNode.InnerText = this.FieldsCharset.Name;
      if (httpNode != null) httpNode.AppendChild(charsetNode);

      XmlElement encodingTypeNode = doc.CreateElement (EncodingTypeElement);
      encodingTypeNode.InnerText = GetFormEncoding (FormEncoding);
      if (httpNode != null) httpNode.AppendChild(encodingTypeNode);

      // The send element is created from SendElement, while each entry's Save goes into it. Load,
      // however, reads the "Sending" child of the HTTP node.
      XmlElement sendNode = doc.CreateElement (SendElement);

      foreach (HttpContentData data in Data)
      {
        data.Save (sendNode);
      }

      if (httpNode != null) httpNode.AppendChild(sendNode);
      parent.AppendChild (node);
    }
    #endregion //Save

    #region Private Helpers

    #region GetFormEncoding
    private static string GetFormEncoding (HttpEncoding encoding)
    {
      switch (encoding)
      {
          case HttpEncoding.FormUrlEncoded:
          return EncodingTypeFormUrlEncoded;

        case HttpEncoding.MultiPartFormData:
          return EncodingTypeMultiPartFormData;

        default:
          return EncodingTypeFormUrlEncoded;
      }
    }

    /// <summary>
    /// The comparison ignores case, and any unknown or empty value reads as form URL encoded.
    /// </summary>
    private static HttpEncoding GetFormEncoding (string encoding)
    {
      if (string.Compare (encoding, EncodingTypeFormUrlEncoded, true) == 0)
      {
        return HttpEncoding.FormUrlEncoded;
      }

      if (string.Compare (encoding, EncodingTypeMultiPartFormData, true) == 0)
      {
        return HttpEncoding.MultiPartFormData;
      }
      return HttpEncoding.FormUrlEncoded;
    }
    #endregion //GetFormEncoding

    #endregion //Private Helpers
  }

  #region HttpContentBytes class
  /// <summary>
  /// <para>This class represents the bytes, and the content type, received from an HTTP server.</para>
  /// </summary>
  public sealed class HttpContentBytes
  {
    #region Member Variables
    private readonly ContentType _contentType;
    private readonly byte[] _data;
    #endregion //Member Variables


    #region Constructor

    /// <summary>
    /// Fetches the response through the project. The body is base64 in the "body" element. Content
    /// type and data stay null when the header or the body is absent.
    /// </summary>
    internal HttpContentBytes(string name, Mailing mailing)
    {
      if (mailing == null)
      {
        throw new ArgumentNullException("mailing");
      }

      if (name == null)
      {
        throw new ArgumentNullException("name");
      }

      if (name == string.Empty)
      {
        throw new ArgumentEmptyException("name");
      }

      // request the values
      string response = mailing.MilProject.GetHttpContent(name);
      XmlHelper helper = new XmlHelper (response, "xemill");

      XmlNodeList headerList = helper.RootNode.SelectNodes ("headers/header");
      if (headerList != null)
      {
        foreach (XmlElement headerElement in headerList)
        {
          // Only the first Content-Type header is kept, compared without regard to case.
          if (string.Compare (headerElement.GetAttribute ("name"), "Content-Type", true) == 0)
          {
            _contentType = new ContentType (headerElement.GetAttribute ("value"));
            break;
          }
        }
      }

      XmlElement bodyElement = helper.RootNode.SelectSingleNode ("body") as XmlElement;
      if (bodyElement != null)
      {
        _data = Convert.FromBase64String (bodyElement.InnerText);
      }
    }
    #endregion //Constructor

    #region Member Accessors
    public ContentType ContentType
    {
      get
      {
        return _contentType;
      }
    }

    public byte[] Data
    {
      get
      {
        return _data;
      }
    }
    #endregion //Member Accessors
  }
  #endregion //HttpContentBytes class
}
