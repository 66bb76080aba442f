using System;
using System.Xml;

namespace welnoRen.Model.Contents
{
  /// <summary>
  /// <para>Serves as the base class for data objects that can be sent when requesting the contents of an <see cref="HttpContent"/> object.</para>
  /// </summary>
  [System.Serializable]
  public abstract class HttpContentData : ICloneable
  {
    #region Member Variables
    protected HttpDataMethod _oMethod;
    protected string _sNamePrefix;
    #endregion //Member Variables

    #region Method
    /// <summary>
    /// Creates a <see cref="HttpContentDataSingleField"/> object.
    /// </summary>
    public static HttpContentDataSingleField CreateInstance ()
    {
      return new HttpContentDataSingleField();
    }


    /// <summary>
    /// <para>
    /// When overridden in a derived class, serializes the data in this <see cref="HttpContentData"/> object to
    /// the specified XML data node.
    /// </para>
    /// </summary>
    internal abstract void Save(XmlElement parent);

    /// <summary>
    /// <para>
    /// Loads the data in this <see cref="HttpContentData"/> object from the specified XML data node.
    /// </para>
    /// </summary>
    internal virtual bool Load(XmlNode node)
    {
      // Returns false for non-element nodes so the collection skips them.
      XmlElement element = node as XmlElement;

      if (element == null)
      {
        return false;
      }

      // Only an exact lowercase "post" gives Post; anything else, including a missing attribute,
      // gives Url.
      Method = HttpContentDataCollection.GetMethod(element.GetAttribute ("method"));
      
      return true;
    }

    /// <summary>
    /// Creates a copy of this HttpContentData
    /// </summary>
    public abstract object Clone ();

    #endregion
    
    #region Accessors

    #region Method
    /// <summary>
    /// Gets or sets the associated <see cref="HttpDataMethod"/> for this <see cref="HttpContentData"/> object.
    /// </summary>
    public HttpDataMethod Method
    {
      get
      {
        return _oMethod;
      }
      set
      {
        _oMethod = value;
      }
    }
    #endregion //Method

    #region NamePrefix
    /// <summary>
    /// Gets or sets the name prefix for this HTTP content data object.
    /// </summary>
    public string NamePrefix
    {
      get
      {
        return _sNamePrefix;
      }
      set
      {
        _sNamePrefix = value;
      }
    }
    #endregion //NamePrefix

    #endregion //Accessors

    #region Protected Constructors
    /// <summary>
    /// <para>Initializes an instance of an <see cref="HttpContentData"/>.</para>
    /// <para>
    /// Protected visibility allows the <see cref="HttpContentData"/> class to be seen, but not
    /// instantiated.  For objects of this type, call the static <see cref="CreateInstance"/> method.
    /// </para>
    /// </summary>
    protected HttpContentData ()
    {
    }

    #endregion
  }
}
