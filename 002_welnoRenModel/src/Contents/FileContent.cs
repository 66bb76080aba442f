/*
 * Reads and writes a mailing's file-based content, choosing the character encoding in a fixed
 * order of preference. LoadData turns the bytes from GetBytes into text, and SaveData turns text
 * back into bytes. Both first try the charset declared inside an HTML document, then the charset
 * in the ContentType string, and finally the mailing's own encoding from GetEncoding. SaveData
 * then publishes the bytes under FileName and saves the mailing.
 */
using System.Xml;
using ActivePlus.Text;
using ActivePlus.Web;
using ActivePlus.Web.HtmlParsing;
using welnoRen.Model.Properties;

namespace welnoRen.Model.Contents
{
  [System.Serializable]
  public class FileContent : Content
  {
    #region Construction
    public FileContent() : base (FileContentType.File)
    {
    }
    #endregion //Construction

    #region Methods

    #region Save
    /// <summary>
    /// Writes only the element that PreSave builds; nothing specific to file content is added to
    /// it.
    /// </summary>
    internal override void Save(XmlElement parent)
    {
      XmlElement node = base.PreSave (parent);
      parent.AppendChild (node);
    }
    #endregion //Save

    #region LoadData
    public string LoadData(Mailing mlg)
    {
      byte[] data = this.GetBytes (mlg);
      string contentData;
      if (IsContentTypeTextHtml ())
      {
        // The bytes are decoded with the mailing's encoding at first only so the HTML parser can
        // find a declared charset; once the charset is known, the text is decoded again below.
        contentData = GetEncoding(mlg).GetString (data, 0, data.Length);
        HtmlDocument oHtml = new HtmlDocument (contentData);

        string charset = oHtml.GetCharset ();
        if (string.IsNullOrEmpty (charset))
        {
          contentData = GetEncoding (mlg).GetString (data, 0, data.Length);
        }
        else
        {
          try
          {
            contentData = System.Text.Encoding.GetEncoding (charset).GetString (data);
          }
          catch (System.ArgumentException)
          {
            // An unrecognised charset name makes Encoding.GetEncoding throw ArgumentException, so
            // decoding falls back to the mailing's encoding.
            contentData = GetEncoding (mlg).GetString (data, 0, data.Length);
          }
        }
      }
      else
      {
        ContentType contentType = new ContentType (ContentType);
        if (string.IsNullOrEmpty (contentType.Charset))
        {
          contentData = GetEncoding (mlg).GetString (data, 0, data.Length);
        }
        else
        {
          try
          {
            contentData = System.Text.Encoding.GetEncoding (contentType.Charset).GetString (data);
          }
          catch (System.ArgumentException)
          {
            contentData = GetEncoding (mlg).GetString (data, 0, data.Length);
          }
        }
      }
      return contentData;
    }
    #endregion //LoadData

    #region SaveData
    public void SaveData(Mailing mlg, string data, bool saveMil)
    {
      byte[] bytes = null;
      bool haveBytes = false;

      if (IsContentTypeTextHtml()) 
      { 
        HtmlDocument doc = new HtmlDocument (data);
        string charset = doc.GetCharset ();

        if (charset != null && charset.Length > 0)
        {
          try
          {
            bytes = System.Text.Encoding.GetEncoding (charset).GetBytes (data);
            haveBytes = true;
          }
          catch (System.ArgumentException)
          {
          }
        }
      }

      if (!haveBytes) 
      {
        ContentType type = new ContentType (ContentType);
        try
        {
          // A null or empty charset also throws here, because ArgumentNullException is an
          // ArgumentException, so a ContentType without a charset falls through to the mailing's
          // encoding below.
          bytes = System.Text.Encoding.GetEncoding (type.Charset).GetBytes(data);
          haveBytes = true;
        } 
        catch (System.ArgumentException)
        {
        }
      }

      if (!haveBytes)
      {
        bytes = GetEncoding (mlg).GetBytes(data);
      }

      mlg.PublishFiles.Add(new PublishFile (bytes, FileName));
      mlg.Save ();
    }
    #endregion //SaveData

    #endregion //Methods

    #region MemberAccessors
    public bool IsUnc
    {
      get
      {
        // True for names that begin with two backslash characters, as a UNC share path does; the
        // C# literal holds exactly two.
        return FileName.StartsWith ("\\\\");
      }
    }
    #endregion //MemberAccessors
  }
}
