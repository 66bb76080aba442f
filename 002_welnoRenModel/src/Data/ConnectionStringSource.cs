/*
 * Classifies a list's data source string. Two placeholder tokens mark the opt-in service and the
 * shop source, and anything else is a database. FullName swaps the placeholders for localized
 * labels, and ShortName trims a database source given as an absolute URI or file path down to its
 * last segment.
 */
using System;
using System.IO;
using welnoRen.Resources;

namespace welnoRen.Model.Data
{
  [Serializable]
  public sealed class ConnectionStringSource
  {
    #region Member Variables
    private readonly string _source;
    private readonly ListSourceType _sourceType;
    #endregion //Member Variables


    #region Construction
    public ConnectionStringSource (string source)
    {
      _source = source;

      // Case-sensitive exact match; any other text, including null, counts as a database.
      switch (_source)
      {
        case "%eMillOptinServiceDatasource%":
          _sourceType = ListSourceType.WelnorenOptInService;
          break;
        case "%PixiShopDatasource%":
          _sourceType = ListSourceType.Pixi;
          break;
        default:
          _sourceType = ListSourceType.Database;
          break;
      }
    }
    #endregion //Construction


    #region Member Accessors
    public string FullName
    {
      get
      {
        switch (_sourceType)
        {
          case ListSourceType.WelnorenOptInService:
            return Resource.GetString ("EosSourceList");

          case ListSourceType.Pixi:
            return Resource.GetString ("PixiSourceList");

          default:
            return _source;
        }
      }
    }

    public string ShortName
    {
      get
      {
        if (_sourceType == ListSourceType.Database)
        {
          Uri uri;
          if (System.Uri.TryCreate (FullName, UriKind.Absolute, out uri))
          {
            if (uri.IsFile)
            {
              FileInfo fileInfo = new FileInfo (_source);
              if (fileInfo.Exists)
              {
                return fileInfo.Name;
              }
            }
            // Takes the text after the last '/', so a path "/lists/a.csv" yields "a.csv"; a source
            // that is not an absolute URI is returned whole.
            int index = uri.PathAndQuery.LastIndexOf ('/');
            return uri.PathAndQuery.Substring (index + 1);
          }
        }

        return FullName;
      }
    }
    #endregion //Member Accessors
  }
}
