/*
 * Keeps the state of a multi-page data source wizard between requests: the kind of source, the
 * chosen database and query, a file, import options, opt-in service credentials, column bindings,
 * and the URLs of the pages the wizard moves between. The private constructor fills in defaults
 * from the current mailing. The public constructors then call SetPages, which records the entry
 * point and the navigation targets, and takes the current request URL as the page before the
 * first. Pages set properties one step at a time. GetList turns the collected values into a
 * receivers list or a black list, and RemoveTempDatabase deletes a temporary Access file. The
 * class is marked Serializable, so any field added to it must also be of a serializable type.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

namespace welnoRen.UI.Web
{
	[Serializable()]
	public sealed class DataSourceWizardContainer
	{
		/// <summary>
		/// The constructor assigns this to UserName on every new container; a page can overwrite it
		/// afterwards through the setter.
		/// </summary>
		private const string DefaultUserName = "Admin";
		public const ImportType DefaultImportType = ImportType.File;
		public const int DefaultImportExcludeDigits = 5;
		public const bool DefaultImportParseNames = true;
		public const bool DefaultImportConvertLastNameUpper = false;

		DataSourceType _eType;
		string _sFirstPage;
		string _sLastPage;
		string _sSummaryPage;
		string _sDataSourcePage;
		string _sNextPage;
		string _sPreviousPage;
		string _sCancelPage;
		string _sBeforeFirstPage;
		/// <summary>
		/// Database chosen in the wizard. ConnectionString, Password and File test it for null, but
		/// GetList reads its OriginalConnectionString directly, so it must be set before GetList is
		/// called.
		/// </summary>
		welnoRen.Model.Data.DatabaseInfo _oDb;
		welnoRen.Model.Data.QueryInfo _oQuery;
		/// <summary>
		/// Either set explicitly through File, or derived once from the database source by the File
		/// getter and then cached here.
		/// </summary>
		FileInfo _oFile;
		/// <summary>
		/// Path of a temporary Access database. RemoveTempDatabase deletes the file at this path
		/// and then clears the field.
		/// </summary>
		string _sTempAccessDB;
		string _sName;
		/// <summary>
		/// Empty for a new container; any non-empty value makes Updating true.
		/// </summary>
		string _sInitialName;
		string _sUser;
		string _sEosLogin;
		string _sEosPassword;
		string _sSharedList;
		/// <summary>
		/// One ColumnBinding per account binding, filled by the constructor. EmailColumn,
		/// FirstNameColumn, LastNameColumn and SmsColumn all read and write through this
		/// dictionary.
		/// </summary>
		welnoRen.Model.ColumnBindingDictionary _bindings;
		welnoRen.Model.ChannelCollection _oChannels;
		bool _bFinished;
		bool _enabled;
		DataSourceWizardEntry _eEntryPoint;
		PixiDataSource _oPixiDatasource;
		ImportType _eImportType;
		string _sImportText;
		int _iImportExcludeDigits;
		bool _bImportParseNames;
		bool _bImportLastNameUpper;
		string _sExtraComment;
		/// <summary>
		/// Cache for MailingLists; once filled it is not refreshed unless it is set again.
		/// </summary>
		IEnumerable<welnoRen.Model.List> _oLists;
		welnoRen.Model.welnoRenOptInService.List[] _eosLists;
		welnoRen.Model.welnoRenOptInService.List _eosList;

		/// <summary>
		/// Matches 1 to 255 characters with no line feed among them, so an empty name fails. Name,
		/// InitialName and CheckListName all test against it.
		/// </summary>
		public const string ListNamePattern = "^.{1,255}$";
		
		/// <summary>
		/// Only reachable through the public constructors, which chain to it and then call
		/// SetPages. It needs a current mailing, because it reads the mailing's header and its
		/// account bindings.
		/// </summary>
		private DataSourceWizardContainer()
		{
			_eType = DataSourceType.SharedList;
			_sName = string.Empty;
			_sInitialName = string.Empty;
			_sFirstPage = null;
			_sLastPage = null;
			_sSummaryPage = null;
			_sDataSourcePage = null;
			_bFinished = false;
			_enabled = true;
			_sUser = DefaultUserName;
			// Only the Email part of the current mailing's From header is kept as the default
			// opt-in service login.
			_sEosLogin = new ActivePlus.Web.EmailAddress(Common.GetCurrentMailing().Header.From).Email;
			_eImportType = DefaultImportType;
			_iImportExcludeDigits = DefaultImportExcludeDigits;
			_bImportParseNames = DefaultImportParseNames;
			_bImportLastNameUpper = DefaultImportConvertLastNameUpper;
			_bindings = new welnoRen.Model.ColumnBindingDictionary();
			// Each account binding is wrapped in a new ColumnBinding under the same key, so the
			// wizard's column choices are stored in these wrappers.
			foreach (System.Collections.Generic.KeyValuePair<welnoRen.Model.BindingType, welnoRen.Model.Binding> bt in Common.GetCurrentMailing().Account.Bindings)
				_bindings.Add(bt.Key, new welnoRen.Model.ColumnBinding(bt.Value));
		}

		public DataSourceWizardContainer(DataSourceWizardEntry dataSourceEntry, string summaryPage, string firstPage, string lastPage, string cancelPage) : this()
		{
			SetPages(dataSourceEntry, summaryPage, firstPage, lastPage, cancelPage);
		}

		/// <summary>
		/// The cancel page defaults to the raw URL of the request that creates the container, so
		/// HttpContext.Current must be available.
		/// </summary>
		public DataSourceWizardContainer(DataSourceWizardEntry dataSourceEntry, string summaryPage, string firstPage, string lastPage) : this(dataSourceEntry, summaryPage, firstPage, lastPage, HttpContext.Current.Request.RawUrl)
		{
		}

		public string Name
		{
			get { return _sName; }
			// The value is checked against ListNamePattern before it is stored, so a rejected
			// value leaves the previous name in place. A null value makes Regex.IsMatch throw
			// ArgumentNullException.
			set
			{
				Regex r = new Regex(ListNamePattern);
				if (!r.IsMatch(value))
					throw new ApplicationException(Resources.Resource.GetString("ErrInvalidMailingListName"));

				_sName = value;
			}
		}

		public welnoRen.Model.ChannelCollection Channels
		{
			// On first read, the channels are loaded with GetChannels(null). Because the setter
			// refuses null, the collection is never reloaded after that.
			get
			{
				if (_oChannels == null)
					_oChannels = welnoRen.Model.List.GetChannels(null);

				return _oChannels;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value", Resources.Resource.GetString("ErrChannelCollectionNull"));

				_oChannels = value;
			}
		}

		public string InitialName
		{
			get { return _sInitialName; }
			// Uses the same validation as Name. Setting any accepted value turns Updating on.
			set
			{
				Regex r = new Regex(ListNamePattern);
				if (!r.IsMatch(value))
					throw new ApplicationException(Resources.Resource.GetString("ErrInvalidMailingListName"));

				_sInitialName = value;
			}
		}

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public DataSourceType Type
		{
			get { return _eType; }
			set { _eType = value; }
		}

		public bool Updating
		{
			// Compares against string.Empty, which is the value the constructor puts in
			// InitialName.
			get { return (InitialName != string.Empty); }
		}

		public welnoRen.Model.Data.DatabaseInfo Database
		{
			get { return _oDb; }
			set { _oDb = value; }
		}

		public welnoRen.Model.Data.QueryInfo Query
		{
			get { return _oQuery; }
			set { _oQuery = value; }
		}

		/// <summary>
		/// Returns the encrypted form of the connection string. GetList uses the database's
		/// OriginalConnectionString instead.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				if (_oDb == null)
					return null;

				return _oDb.EncryptedConnectionString;
			}
		}

		public string SqlQuery
		{
			get
			{
				if (_oQuery == null)
					return null;

				return _oQuery.SqlQuery;
			}
		}

		public string FileName
		{
			get
			{
				if (File == null)
					return null;

				return File.Name;
			}
		}

		/// <summary>
		/// When no file has been set, the getter builds one from Database.Source.FullName and
		/// caches it. If Database changes later, the cached file stays until File is set to null.
		/// </summary>
		public FileInfo File
		{
			get
			{
				if (_oFile == null)
				{
					if (Database == null)
						return null;

					_oFile = new FileInfo(Database.Source.FullName);
				}

				return _oFile;
			}
			set { _oFile = value; }
		}

		public string TempAccessDB
		{
			get { return _sTempAccessDB; }
			set { _sTempAccessDB = value; }
		}

		public string UserName
		{
			get { return _sUser; }
			set { _sUser = value; }
		}

		public string welnoRenOptInServiceLogin
		{
			get { return _sEosLogin; }
			set { _sEosLogin = value; }
		}

		public string welnoRenOptInServicePassword
		{
			get { return _sEosPassword; }
			set { _sEosPassword = value; }
		}

		public string SharedList
		{
			get { return _sSharedList; }
			set { _sSharedList = value; }
		}

		public PixiDataSource PixiDatasource
		{
			get
			{
				if (_oPixiDatasource == null)
					_oPixiDatasource = new PixiDataSource();

				return _oPixiDatasource;
			}
		}
		
		/// <summary>
		/// Returns an empty string when there is no database, whereas ConnectionString and SqlQuery
		/// return null in that case.
		/// </summary>
		public string Password
		{
			get
			{
				return _oDb == null ? string.Empty : _oDb.Password;
			}
		}

		public welnoRen.Model.ColumnBindingDictionary Bindings
		{
			get { return _bindings; }
			set { _bindings = value; }
		}

		/// <summary>
		/// Unlike SmsColumn, this indexes the Email binding without checking that the key exists.
		/// The same holds for FirstNameColumn and LastNameColumn.
		/// </summary>
		public welnoRen.Model.Data.Column EmailColumn
		{
			get { return _bindings[welnoRen.Model.BindingType.Email].Column; }
			set { _bindings[welnoRen.Model.BindingType.Email].Column = value; }
		}

		public welnoRen.Model.Data.Column FirstNameColumn
		{
			get { return _bindings[welnoRen.Model.BindingType.FirstName].Column; }
			set { _bindings[welnoRen.Model.BindingType.FirstName].Column = value; }
		}

		public welnoRen.Model.Data.Column LastNameColumn
		{
			get { return _bindings[welnoRen.Model.BindingType.LastName].Column; }
			set { _bindings[welnoRen.Model.BindingType.LastName].Column = value; }
		}

		public welnoRen.Model.Data.Column SmsColumn
		{
			// When the account has no Sms binding, reads return null and writes are silently
			// ignored.
			get { return _bindings.ContainsKey(welnoRen.Model.BindingType.Sms) ? _bindings[welnoRen.Model.BindingType.Sms].Column : null; }
			set { if (_bindings.ContainsKey(welnoRen.Model.BindingType.Sms)) _bindings[welnoRen.Model.BindingType.Sms].Column = value; }
		}

		/// <summary>
		/// FirstPage, LastPage, SummaryPage and CancelPage have no setters; only SetPages changes
		/// them.
		/// </summary>
		public string FirstPage
		{
			get { return _sFirstPage; }
		}

		public string LastPage
		{
			get { return _sLastPage; }
		}

		public string SummaryPage
		{
			get { return _sSummaryPage; }
		}

		public string CancelPage
		{
			get { return _sCancelPage; }
		}

		/// <summary>
		/// SetPages starts this at the summary page, but pages can redirect it through the setter.
		/// </summary>
		public string DataSourcePage
		{
			get { return _sDataSourcePage; }
			set { _sDataSourcePage = value; }
		}

		public string PreviousPage
		{
			get { return _sPreviousPage; }
			set { _sPreviousPage = value; }
		}

		public string NextPage
		{
			get { return _sNextPage; }
			set { _sNextPage = value; }
		}

		public string BeforeFirstPage
		{
			get { return _sBeforeFirstPage; }
			set { _sBeforeFirstPage = value; }
		}

		public bool IsFinished
		{
			get { return _bFinished; }
			set { _bFinished = value; }
		}

		public DataSourceWizardEntry EntryPoint
		{
			get { return _eEntryPoint; }
			set { _eEntryPoint = value; }
		}

		public ImportType ImportType
		{
			get { return _eImportType; }
			set { _eImportType = value; }
		}
		
		public string ImportText
		{
			get { return _sImportText; }
			set { _sImportText = value; }
		}
		
		public int ImportExcludeDigits
		{
			get { return _iImportExcludeDigits; }
			set { _iImportExcludeDigits = value; }
		}
		
		public bool ImportParseNames
		{
			get { return _bImportParseNames; }
			set { _bImportParseNames = value; }
		}
		
		public bool ImportLastNameUpper
		{
			get { return _bImportLastNameUpper; }
			set { _bImportLastNameUpper = value; }
		}
		
		public string ExtraComment
		{
			get { return _sExtraComment; }
			set { _sExtraComment = value; }
		}

		public welnoRen.Model.welnoRenOptInService.List[] welnoRenOptInServiceLists
		{
			get { return _eosLists; }
			set { _eosLists = value; }
		}

		public welnoRen.Model.welnoRenOptInService.List welnoRenOptInServiceList
		{
			get { return _eosList; }
			set { _eosList = value; }
		}

		public void SetPages(DataSourceWizardEntry dataSourceEntry, string summaryPage, string firstPage, string lastPage)
		{
			// Uses the current request's raw URL as the cancel page.
			SetPages(dataSourceEntry, summaryPage, firstPage, lastPage, HttpContext.Current.Request.RawUrl);
		}

		/// <summary>
		/// Both the cancel page (through the shorter overload) and BeforeFirstPage come from the
		/// request that makes the call. Calling this from a different page therefore changes where
		/// the wizard returns to.
		/// </summary>
		public void SetPages(DataSourceWizardEntry dataSourceEntry, string summaryPage, string firstPage, string lastPage, string cancelPage)
		{
			_sFirstPage = firstPage;
			_sLastPage = lastPage;
			_sSummaryPage = summaryPage;
			_sDataSourcePage = summaryPage;
			_sCancelPage = cancelPage;
			_sBeforeFirstPage = HttpContext.Current.Request.RawUrl;
			_eEntryPoint = dataSourceEntry;
		}

		/// <summary>
		/// Chooses between receivers lists and black lists according to ProjectLists.ListType, then
		/// runs the generic check on the list's name.
		/// </summary>
		public static void CheckListName(welnoRen.Model.List list, bool update)
		{
			if (ProjectLists.ListType == welnoRen.Model.ListType.Receivers)
				CheckListName(ProjectLists.ReceiversLists, list.Name, update);
			else
				CheckListName(ProjectLists.BlackLists, list.Name, update);
		}

		/// <summary>
		/// First the name must match ListNamePattern. Then a case-insensitive search looks for an
		/// existing list with the same name. For example, if "Clients" exists, the name "clients"
		/// throws ErrExistingMailingListName when update is false and passes when update is true.
		/// With update true, the match is accepted whichever existing list it belongs to.
		/// </summary>
		public static void CheckListName<T>(IEnumerable<T> lists, string name, bool update) where T : welnoRen.Model.List
		{
			Regex r = new Regex(ListNamePattern);
			if (!r.IsMatch(name))
				throw new ApplicationException(Resources.Resource.GetString("ErrInvalidMailingListName"));

			bool c = false;
			foreach (welnoRen.Model.List l in lists)
				if (string.Compare(l.Name, name, true) == 0)
				{
					c = true;
					break;
				}

			if (c && !update)
				throw new ApplicationException(Resources.Resource.GetString("ErrExistingMailingListName"));
		}

		public IEnumerable<welnoRen.Model.List> MailingLists
		{
			get
			{
				// The cache stays null when there is no current mailing. Otherwise it is filled
				// with a snapshot array, so lists added to ProjectLists later do not appear here.
				if (_oLists == null && Common.GetCurrentMailing() != null)
				{
					if (ProjectLists.ListType == welnoRen.Model.ListType.Receivers)
						_oLists = ProjectLists.ReceiversLists.ToArray();
					else
						_oLists = ProjectLists.BlackLists.ToArray();
				}

				return _oLists;
			}
			set { _oLists = value; }
		}

		/// <summary>
		/// Builds a new, unsaved list from the wizard state. The connection string is made relative
		/// to the current mailing. For receivers lists, an unbound first or last name column is
		/// replaced by a Column with an empty name.
		/// </summary>
		public welnoRen.Model.List GetList(welnoRen.Model.ListType type)
		{
			welnoRen.Model.List list;
			String sConnectionString = welnoRen.Model.Common.GetRelativeConnectionString(Database.OriginalConnectionString, Common.GetCurrentMailing());
			
			if (type == welnoRen.Model.ListType.Receivers)
			{
				list = new welnoRen.Model.ReceiversList(Common.GetCurrentMailing(), Name, sConnectionString, SqlQuery);
				((welnoRen.Model.ReceiversList)list).FirstNameColumn = FirstNameColumn ?? new welnoRen.Model.Data.Column(string.Empty);
				((welnoRen.Model.ReceiversList)list).LastNameColumn = LastNameColumn ?? new welnoRen.Model.Data.Column(string.Empty);
			}
			else
				list = new welnoRen.Model.BlackList(Common.GetCurrentMailing(), Name, sConnectionString, SqlQuery);

			list.Enabled = Enabled;
			list.EmailColumn = EmailColumn;

			// The SMS column is copied only when the license includes SMS, so an unlicensed list
			// keeps whatever default the list constructor set.
			if (Common.License.Sms)
				list.SmsColumn = SmsColumn;

			// Reading Channels here may trigger its lazy load of the default channels.
			list.Channels = Channels;

			return list;
		}
		
		/// <summary>
		/// Any error from the delete is swallowed and the path is cleared anyway. Repeated calls
		/// are therefore harmless, but a failed delete is not tried again.
		/// </summary>
		public void RemoveTempDatabase()
		{
			if (!string.IsNullOrEmpty(TempAccessDB))
			{
				try
				{
					welnoRen.Model.Data.DatabaseFactory.DeleteAccessDB(new FileInfo(TempAccessDB));
				}
				catch
				{
				}

				TempAccessDB = null;
			}
		}

}

}
