using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

using ADODB;
using ActivePlus.Xml;

using welnoRen.ConfigurationManager;
using welnoRen.Model.Data;
using welnoRen.Model.Exceptions;
using welnoRen.Model.Schedules;
using welnoRenClient;
using welnoRenSrv;

using welnoRenDatabase = welnoRen.Model.Data.Database;
using RES = welnoRen.Resources.Resource;
using Schedule=welnoRen.Model.Schedules.Schedule;

namespace welnoRen.Model
{
    ////////////////////////////////////////////////////////////////////////
    //////////////////// M A I L I N G    c l a s s ///////////////////////
    ////////////////////////////////////////////////////////////////////////
    public sealed partial class Mailing : IDisposable, IComparable
    {
        /// <summary>
        /// The account of the mailing
        /// </summary>
        private readonly Account _account;

        /// <summary>
        /// The id of the mailing
        /// </summary>
        private readonly string _id;

        /// <summary>
        /// The name of the mailing
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// The blacklists' collection
        /// </summary>
        private BlackListCollection _blackLists;

        /// <summary>
        /// The contents' collection
        /// </summary>
        private ContentCollection _contents;

        /// <summary>
        /// The database manager
        /// </summary>
        private DatabaseManager _databaseManager;

        /// <summary>
        /// The dialing of a mailing
        /// </summary>
        private Dialing _dialing;

        /// <summary>
        /// The folder factory
        /// </summary>
        private FolderFactory _folderFactory;

        /// <summary>
        /// Guards only _folderFactory, which the MIL result event may clear from another thread
        /// while the getter is rebuilding it.
        /// </summary>
        private object _lockFolder;

        /// <summary>
        /// The global script collection
        /// </summary>
        private GlobalScript _globalScript;

        /// <summary>
        /// The header setting of a mailing
        /// </summary>
        private MailingHeader _header;

        /// <summary>
        /// The list manager
        /// </summary>
        private ListManager _listManager;

        /// <summary>
        /// The log
        /// </summary>
        internal Log _log;

        /// <summary>
        /// Indicate if the log on the pc is dirty
        /// </summary>
        internal bool _logDirty;

        /// <summary>
        /// The mailer of a mailing
        /// </summary>
        private Mailer _mailer;

        /// <summary>
        /// The mailing infos
        /// </summary>
        private MailingInfos _mailingInfos;

        /// <summary>
        /// The message factory
        /// </summary>
        private MessageFactory _messageFactory;

        /// <summary>
        /// The messages' processor
        /// </summary>
        private MessageProcessor _messageProcessor;

        /// <summary>
        /// MIL mail server
        /// </summary>
        private MilMailerMailingClass _milMailerMailing;

        /// <summary>
        /// MIL mail server event handler
        /// </summary>
        private _IMilMailerMailingEvents_OnXmlResultEventHandler _milMailerMailingOnXmlResult;

        /// <summary>
        /// MIL mail server project
        /// </summary>
        private IMilProject _milProject;

        /// <summary>
        /// Store if the mailing valid
        /// </summary>
        private object _valid;

        /// <summary>
        /// The project
        /// </summary>
        private MailingProject _project;

        /// <summary>
        /// The project document
        /// </summary>
        private XmlHelper _projectDocument;
        
        /// <summary>
        /// Files queued here are published together with the next WriteFile call and then removed
        /// from this list.
        /// </summary>
        private readonly IList<PublishFile> _publishFiles;

        /// <summary>
        /// The receivers
        /// </summary>
		private ReceiversListCollection _receivers;
        
        /// <summary>
        /// The render of a mailing
        /// </summary>
        private Render _render;

        /// <summary>
        /// The root node fo the project
        /// </summary>
        private XmlNode _rootNode;

        /// <summary>
        /// The smime settings of a mailing
        /// </summary>
        private MailingSmime _smime;

        private MailingSms _sms;

        private MessagesStatistics _statistics;

        /// <summary>
        /// Element of Blacklists
        /// </summary>
        internal const string BlackListsElement = "Blacklists";

        /// <summary>
        /// Element of Contents
        /// </summary>
        internal const string ContentsElement = "Contents";

        /// <summary>
        /// Element of Header
        /// </summary>
        internal const string HeaderElement = "Header";

        /// <summary>
        /// Element of Mailer
        /// </summary>
        internal const string MailerElement = "Mailer";

        /// <summary>
        /// Element of the MessageProcessor
        /// </summary>
        internal const string MessageProcessorElement = "MessageProcessor";

        /// <summary>
        /// Element of Project
        /// </summary>
        internal const string ProjectElement = "Project";

        /// <summary>
        /// Element of Queue
        /// </summary>
        internal const string QueueElement = "Queue";

        /// <summary>
        /// Element of Receivers
        /// </summary>
        internal const string ReceiversElement = "Receivers";

        /// <summary>
        /// Element of Render
        /// </summary>
        internal const string RenderElement = "Render";

        /// <summary>
        /// Root element
        /// </summary>
        internal const string RootElement = "xmil";

        /// <summary>
        /// Smime element
        /// </summary>
        internal const string SmimeElement = "SMime";
        
        internal const string SmsElement = "Sms";

        internal const string StatisticsElement = "Statistics";
        
        /// <summary>
        /// Create a new mailing
        /// </summary>
        /// <param name="account">Mailing owner account</param>
        /// <param name="name">Mailing name</param>
        /// <exception cref = "ArgumentNullException" />
        /// <exception cref = "ArgumentEmptyException" />
        public Mailing(Account account, string name) {
            if (account == null) {
                throw new ArgumentNullException("account");
            }

            if (name == null) {
                throw new ArgumentNullException("name");
            }

            if (name.Length == 0) {
                throw new ArgumentEmptyException("name");
            }

            // Created before anything else so FolderFactory and the MIL event handler always have
            // a lock object.
            this._lockFolder = new Object();
            
            _account = account;
            // The ID is "account\name", e.g. account "acme" and mailing "news" give "acme\news";
            // it is used to open the MIL project and, with '\' replaced by '@', as the directory
            // name.
            _id = String.Format("{0}\\{1}", account.Name, name);
            _name = name;
            _publishFiles = new List<PublishFile>();
        }

        public IList<PublishFile> PublishFiles
        {
            get { return _publishFiles; }
        }

        #region Properties
        public string ID {
            get { return _id; }
        }

        public string Name {
            get { return _name; }
        }
        
        public ListManager ListManager {
            get {
                if (_listManager == null) {
                    _listManager = new ListManager(this);
                }
                return _listManager;
            }
        }

        public DatabaseManager DatabaseManager  {
            get {
                if (_databaseManager == null) {
                    _databaseManager = new DatabaseManager(this);
                }
                return _databaseManager;
            }
        }
        
        public FolderFactory FolderFactory {
            get {
                // Locked because the OnXmlResult handler resets the factory; without the lock the
                // getter could return null after the event clears it.
                lock (_lockFolder) {
                    if (_folderFactory == null) {
                        _folderFactory = new FolderFactory(this);
                    }
                    return _folderFactory;
                }
            }
        }

        internal MessageFactory MessageFactory {
            get {
                if (_messageFactory == null) {
                    _messageFactory = new MessageFactory(this);
                }
                return _messageFactory;
            }
        }
        
        public bool IsValid {
            get {
                // Computed once and cached; later changes to the project or the infos are not
                // re-evaluated until the object is discarded.
                if (_valid == null) {
                    try {
                        // Se la mailing è registrata solo per scopi statistici, non viene aperto il mil
                        _valid = Infos.RecordMessagesStatistics || MilProject.IsOpen &&  MilMailerMailing != null;
                    }
                    catch {
                        _valid = false;
                    }
                }
                return (bool)_valid;
            }
        }

        /// <summary>
        /// Gets the directory of a mailing
        /// </summary>
        /// <value>Mailing directory</value>
        public string Directory {
            // For example, ID "acme\news" becomes the folder "acme@news" under the server's
            // publish directory.
            get { return Common.AddBackSlash(Server.PubDirectory) + ID.Replace("\\", "@"); }
        }

        public string ProjectDirectory {
            get { return Path.Combine(Directory, Mailing.ProjectElement); }
        }

        public Mailer Mailer {
            get {
                if (_mailer == null)
                {
                    _mailer = new Mailer(this);
                    // Without ViewMailings the mailer keeps default field values, and those
                    // defaults are what SaveObjectsInMil writes back.
                    if (Account.Security.ViewMailings) {
                        _mailer.Load(RootNode.SelectSingleNode(Mailing.MailerElement));
                    }
                }
                return _mailer;
            }
        }
        
        public Render Render {
            get {
                if (_render == null) {
                    _render = new Render(this);
                    if (Account.Security.ViewMailings) {
                        _render.Load(RootNode.SelectSingleNode(Mailing.RenderElement));
                    }
                }
                return _render;
            }
        }

        public MailingProject Project {
            get {
                if (_project == null) {
                    _project = new MailingProject(this);
                    _project.Load(RootNode.SelectSingleNode(Mailing.ProjectElement));
                }
                return _project;
            }
        }

        public MailingHeader Header {
            get {
                if (_header == null) {
                    _header = new MailingHeader(this);
                    _header.Load(RootNode.SelectSingleNode(Mailing.HeaderElement));
                }
                return _header;
            }
        }

        public MailingSmime Smime {
            get {
                if (_smime == null) {
                    _smime = new MailingSmime(this);
                    _smime.Load(RootNode.SelectSingleNode(Mailing.SmimeElement));
                }
                return _smime;
            }
        }

        public MessagesStatistics Statistics {
            get {
                if (_statistics == null) {
                    _statistics = new MessagesStatistics(this);
                    _statistics.Load(RootNode.SelectSingleNode(Mailing.StatisticsElement));
                }
                return _statistics;
            }
        }

        public MailingSms Sms {
            get {
                if (_sms == null) {
                    _sms = new MailingSms(this);
                    _sms.Load(RootNode.SelectSingleNode(Mailing.SmsElement));
                }
                return _sms;
            }
        }

        public Schedule Schedule {
            get {
                try {
                    // A new Schedule is built on every access, and an UnauthorizedAccessException
                    // is turned into the model's AccessDeniedException.
                    return new Schedule(this);
                } catch(UnauthorizedAccessException) {
                    throw new AccessDeniedException();
                } 
            }
        }

        public Performance Performance {
            // A fresh Performance object is returned on each access; nothing is cached.
            get { return new Performance(this); }
        }

        public MailingInfos Infos {
            get {
                if(_mailingInfos == null) {
                    _mailingInfos = new MailingInfos(this);
                }
                return _mailingInfos;
            }
        }

        public MessageProcessor MessageProcessor {
            get {
                if (_messageProcessor == null) {
                    _messageProcessor = new MessageProcessor(this);
                    _messageProcessor.Load(RootNode.SelectSingleNode(Mailing.MessageProcessorElement));
                }
                return _messageProcessor;
            }
        }

        public Dialing Dialing {
            get {
                if (_dialing == null) {
                    // Dialing takes no mailing reference, and the setter lets callers replace it
                    // before the next save.
                    _dialing = new Dialing();
                    _dialing.Load(RootNode.SelectSingleNode(Model.Dialing.DialingElement));
                }
                return _dialing;
            }
            set { _dialing = value; }
        }

        internal XmlNode RootNode {
            get {
                if (_rootNode == null) {
                    var helper = ProjectDocument;
                    // Everything loaded lazily hangs off this node, so replacing ProjectDocument
                    // after it is cached has no effect on it until Dispose clears it.
                    _rootNode = helper.GetNode(Mailing.RootElement, true);
                }
                return _rootNode;
            }
        }
        #endregion Properties
        
        #region Events of mil
        private void _milMailerMailing_OnXmlResult(ref object cookie, ref object xmlResult) {
            // Questo evento viene invocato quando, ad esempio, un file
            // viene aggiunto o eliminato. Azzero il folderFactory in modo
            // da nasconderlo e ricrearlo quando viene utilizzato
            lock (_lockFolder) {
                // The factory is rebuilt on next use so the file tree reflects the added or
                // removed file; the folders already handed out count their messages again.
                if (_folderFactory != null)
                    foreach (Folder folder in _folderFactory.FlatFolders.Values)
                        folder.Dirty = true;
                _folderFactory = null;
            }
        }
        #endregion

        #region Property internal
        internal IMilProject MilProject {
            get {
                if (_milProject == null) {
                    _milProject = new MilProjectClass();
                }

                // Reopened on every access when closed, so a project closed elsewhere is opened
                // again with the mailing ID.
                if (!_milProject.IsOpen) {
                    _milProject.Open(ID);
                }
                return _milProject;
            }
        }

        internal XmlHelper ProjectDocument {
            get {
                if (_projectDocument == null) {
                    object document;
                    try {
                        // ReadFile returns an empty array rather than null when the file is
                        // missing, so this catch only sees FileNotFoundException raised further
                        // down.
                        document = ReadFile(ProjectFileName);
                    } catch (FileNotFoundException) {
                        throw Common.ResourceException("ErrFileNotFoundFmt", ProjectFileName);
                    }
                    _projectDocument = new XmlHelper(document);
                }
                return _projectDocument;
            }
            set { _projectDocument = value; }
        }
        
        internal string ProjectFileName {
            get {
                return string.Format("{0}.mil", Name);
            }
        }
        #endregion Property internal

        #region Public methods
        public Account Account {
            get {
                return _account;
            }
        }

        public Server OwnerServer {
            get {
                return _account.OwnerServer;
            }
        }

        /// <summary>
        /// Compares IDs case-insensitively; a null argument sorts first, and non-Mailing objects
        /// compare as equal.
        /// </summary>
        public int CompareTo(object obj) {
            if (obj == null) {
                return 1;
            }

            if (obj is Mailing) {
                return string.Compare(ID, ((Mailing)obj).ID, true);
            }
            return 0;
        }

        /// <summary>
        /// Clearing the cached infos and log first means a later access reloads them instead of
        /// returning stale values.
        /// </summary>
        public void Dispose()
        {
            // Update properties before dispose
            RefreshRenderMailerStatuses();
            RefreshLog();

            // Release all
            _project = null;
            _mailer = null;
            _render = null;
            _header = null;
            _smime = null;
            _receivers = null;
            _blackLists = null;
            _contents = null;
            _sms = null;
            _globalScript = null;
            _rootNode = null;
            _projectDocument = null;
            _statistics = null;

            if (_listManager != null)
            {
                _listManager.Dispose();
                _listManager = null;
            }

            if (_milMailerMailing != null)
            {
                // The COM wrapper is released explicitly so the server object does not stay alive
                // until garbage collection.
                if (Marshal.IsComObject(_milMailerMailing)) Marshal.ReleaseComObject(_milMailerMailing);
                _milMailerMailing = null;
                _milMailerMailingOnXmlResult = null;
            }

            if (_milProject != null)
            {
                // Closed before release so the project handle is not left open on the server.
                if (_milProject.IsOpen)
                {
                    _milProject.Close();
                }
                if (Marshal.IsComObject(_milProject)) Marshal.ReleaseComObject(_milProject);
                _milProject = null;
            }
        }

        public void RefreshRenderMailerStatuses()
        {
            _mailingInfos = null;
        }

        public void RefreshLog()
        {
            _log = null;
            _logDirty = false;
        }

        public string GetClonedName() {
            Account account = Common.GetAccount(OwnerServer, ID);
            if(account == null) {
                throw Common.ResourceException("ErrAccountNotFound");
            }
            return Common.GetClonedName(Name, account.Mailings);
        }

        public void Save() {
            // Saving serializes all loaded settings into the project document and publishes it
            // with the global script, plus any queued PublishFiles.
            WriteFile(GetCommonPublishFiles());
        }

        public void Compact() {
            MilMailerMailing.PackStore();
        }
        
        public FileInfo CreateEmptyAccessDB(ListType type, out string connectionString, out string query) {
            return CreateEmptyAccessDB(type, ProjectDirectory, out connectionString, out query);
        }

		public FileInfo CreateEmptyAccessDB(ListType type, string directory, out string connectionString, out string query) {
			// Any list type other than Blacklists builds a receivers table.
			bool blackList = type == ListType.Blacklists;
			bool error = false;
			directory = Common.AddBackSlash(directory);
			string fileName = null;
            Connection connection = null;
			try {
				if (!System.IO.Directory.Exists(directory)) {
					System.IO.Directory.CreateDirectory(directory);
				}

				// A unique name keeps an existing "receivers" or "blacklist" database in the
				// folder from being overwritten.
				string fileNameTemp = Common.GetUniqueFileName(directory, blackList ? "blacklist" : "receivers", ".mdb");
				fileName = Path.Combine(directory, fileNameTemp);

				using (FileStream fs = new FileStream(fileName, FileMode.Create)) {
					// The new file is a copy of an empty Access database embedded in the
					// resources; the table is then created inside it.
					byte[] bEmptyDatabase = res.EmptyDatabase;
					fs.Write(bEmptyDatabase, 0, bEmptyDatabase.Length);
					fs.Close();
				}

				connectionString = Common.GetFileConnectionString(fileName);

				connection = new ConnectionClass();
				connection.Open(connectionString, null, null, 0);

				// When the license includes SMS, both table layouts get an extra SMS column.
				var sms = OwnerServer.License.Sms;
				
				StringBuilder stringQuery = new StringBuilder();

				if (!blackList) {
					// Receivers table: auto-increment primary key plus e-mail, first-name and
					// last-name text columns of up to 128 characters; names come from localized
					// resources.
					stringQuery.AppendFormat("CREATE TABLE [{0}] ([{1}] AutoIncrement CONSTRAINT [{1}] PRIMARY KEY, [{2}] VARCHAR(128), [{3}] VARCHAR(128), [{4}] VARCHAR(128)",
                        RES.GetString("ContactTable"),
                        RES.GetString("ContactIDField"), 
                        RES.GetString("EmailField"),
                        RES.GetString("FirstNameField"), 
						RES.GetString("LastNameField"));
					if (sms) {
						stringQuery.AppendFormat(", [{0}] VARCHAR(128)", RES.GetString("SmsField"));
					}
					stringQuery.Append(')');

					query = string.Format("SELECT * FROM [{0}]", RES.GetString("ContactTable"));
				} else
				{
					// Blacklist table: a single e-mail column, plus SMS when licensed, with no
					// key.
					stringQuery.AppendFormat("CREATE TABLE [{0}] ([{1}] VARCHAR(128)", RES.GetString("BlackListTable"), RES.GetString("EmailField"));
					if (sms) {
						stringQuery.AppendFormat(", [{0}] VARCHAR(128)", RES.GetString("SmsField"));
					}
					stringQuery.Append(')');

					query = string.Format("SELECT * FROM [{0}]", RES.GetString("BlackListTable"));
				}

                object d;
			    connection.Execute(stringQuery.ToString(), out d, 0);

		        return new FileInfo(fileName);
	        } catch (Exception) {
                // Marks failure so the finally block deletes the half-built file; the exception is
                // rethrown unchanged.
                error = true;
		        throw;
	        } finally {
				if (connection != null) {
                    // Closed only when still open, then released in every case so the Jet file is
                    // not held locked.
                    if (connection.State != (int) ObjectStateEnum.adStateClosed) {
						connection.Close();
					}
                    if (Marshal.IsComObject(connection)) Marshal.ReleaseComObject(connection);
				}
				if (error && fileName != null && File.Exists(fileName)) {
					File.Delete(fileName);
				}
			}
        }
        
        #region Files
        /// <summary>
        /// The mailing file is read from MIL
        /// </summary>
        /// <param name="fileName"></param>
        public byte[] ReadFile(string fileName) {
            // Never returns null: a missing file reads as an empty array.
            return ReadExistingFile(fileName) ?? new byte[0];
        }

        /// <summary>
        /// The file is read from MIL, null if it does not exist
        /// </summary>
        /// <param name="fileName"></param>
        public byte[] ReadExistingFile(string fileName) {
            var relativeName = Common.GetRelativePath(this, fileName);
            // A relative path still starting with "\\" is a UNC path outside the project and is
            // refused.
            if (relativeName.IndexOf(@"\\") == 0) {
                throw Common.ResourceException("ErrUncFileFmt", fileName);
            }
            
            // Ensure that the file exists in the file system
            FileInfo file = new FileInfo(Common.GetFullPath(this, fileName));
            // Checked on the local file system first; MIL is asked only for files that exist
            // there.
            if (!file.Exists) {
                return null;
            }

            // Read the file from MIL
            var projectFiles = MilMailerMailing.GetProjectFiles(relativeName, 0);
            if(projectFiles == null) {
                return null;
            }
            return (byte[])projectFiles;
        }

        /// <summary>
        /// Publishes the pending files of the mailing project.
        /// </summary>
        public void ForceReload() {
            // Publishing an empty list still flushes any files queued in PublishFiles.
            WriteFile(new List<PublishFile>());
        }

        /// <summary>
        /// Saves a file in the mailing project
        /// </summary>
        /// <param name="publishFile">File to save</param>
        public void WriteFile(PublishFile publishFile) {
            var publishFiles = new List<PublishFile> { publishFile };
            WriteFile(publishFiles);
        }
        
        /// <summary>
        /// Write a list of file to Project
        /// </summary>
        /// <param name="publishFiles">List of files</param>
        public void WriteFile(IList<PublishFile> publishFiles) {
            // The list is modified in place: queued files are appended and every DestinationName
            // is rewritten, so callers must pass a mutable list they do not reuse.
            if (publishFiles == null) {
                throw new ArgumentNullException("publishFiles");
            }

            if (PublishFiles.Count > 0) {
                foreach (var publishFile in PublishFiles) {
                    publishFiles.Add(publishFile);
                }
                PublishFiles.Clear();
            }

            
            // Normalize paths
            for (int i = 0; i < publishFiles.Count; i++) {
                PublishFile publishFile = publishFiles[i];
                publishFile.DestinationName = Common.GetRelativePath(this, publishFile.DestinationName);
            }
            
            // Publish
            int n = publishFiles.Count;
            var sources = new ArrayList(n);
            var destinations = new ArrayList(n);

            foreach (PublishFile file in publishFiles) {
                sources.Add(file.GetSource());
                destinations.Add(file.DestinationName);
            }

            // Sources and destinations are parallel arrays; item i of one pairs with item i of the
            // other.
            MilMailerMailing.PublishFiles(sources.ToArray(), destinations.ToArray());
        }

        /// <summary>
        /// Delete a file from the mailing project.
        /// </summary>
        /// <param name="fileOrFolder">The file or folder to delete</param>
        public void DeleteFileOrFolder(string fileOrFolder) {
            MilMailerMailing.DeleteFiles(fileOrFolder);
        }
        
        /// <summary>
        /// Delete a list of files or folders from the mailing project.
        /// </summary>
        /// <param name="filesOrFolders">The files and folders to delete</param>
        public void DeleteFilesOrFolders(IList<string> filesOrFolders) {
            var entryList = new ArrayList();
            foreach (var file in filesOrFolders) {
                entryList.Add(file);
            }

            MilMailerMailing.DeleteFiles(entryList.ToArray());
        }

        /// <summary>
        /// Adds a message to a folder.
        /// </summary>
        public void AddMessage(byte[] message, long folderId) {
            MilMailerMailing.AddMessage(message, folderId);
        }

        /// <summary>
        /// Preleva i file di progetto standard
        /// </summary>
        private IList<PublishFile> GetCommonPublishFiles() {
            // Serializes every settings object into the document before it is saved to the stream;
            // the order matches the child elements written.
            SaveObjectsInMil();
            IList<PublishFile> publishFiles = new List<PublishFile>(3);
            using (MemoryStream stream = new MemoryStream()) {
                ProjectDocument.Document.Save(stream);
                byte[] buffer = stream.ToArray();
                // The XML is formatted before publishing under "<name>.mil".
                publishFiles.Add(new PublishFile(XmlUtility.Format(buffer), ProjectFileName));

                stream.Close();
            }
            
            publishFiles.Add(new PublishFile(GlobalScript.GetBytes(), "Milset.vbs"));

            return publishFiles;
        }

        /// <summary>
        /// Creates a folder in the mailing project
        /// </summary>
        /// <param name="folderName">The name of the folder to create</param>
        public void CreateFolder(string folderName)
        {
            // A null or empty folder name is ignored instead of failing.
            if (string.IsNullOrEmpty(folderName))
            {
                return;
            }

            // Made relative first: normalizing drops the root of a full path on Unix.
            var file = new PublishFile(Common.GetNormalizedFolderName(Common.GetRelativePath(this, folderName)));
            WriteFile(file);
        }
        #endregion
        #endregion

        #region Events
        public event EventHandler RenderStateChanged;
        public event EventHandler MailerStateChanged;
        #endregion

        #region ToString
        public override string ToString() {
            return Name;
        }
        #endregion

        #region Utility (test sul filtro del nome del mittente).
        /// <summary>
        /// Simula la ricezione di un messaggio (utilizzato per testare il filtro
        /// sul nome dei mittenti)
        /// </summary>
        /// <returns>Stringa che contiene il messaggio</returns>
        public string SimulateIncomingMessage(byte[] file) {
            return MilProject.SimulateIncomingMessage(file);
        }
        #endregion

        #region MessagePreview
        /// <summary>
        /// Preleva l'anteprima di un messaggio di un elenco
        /// </summary>
        /// <param name="listName">Nome dell'elenco</param>
        /// <param name="position">Posizione del messaggio</param>
        /// <returns>L'anteprima del messaggio</returns>
        public MessagePreview GetMessagePreview(string listName, int position) {
            return new MessagePreview((IMilMessage)MilProject.GetMessagePreview(listName, position));
        }
        #endregion

        /// <summary>
        /// Log della mailing nel server
        /// </summary>
        public Log Log {
            get {
                if (_log == null) {
                    _log = new Log(this);
                }
                return _log;
            }
        }

        public bool LogDirty {
            get { return _logDirty; }
            set { _logDirty = value; }
        }

        /// <summary>
        /// Restituisce una collezione di elenchi di un mailing
        /// </summary>
        public ReceiversListCollection Receivers {
            get {
                if (_receivers == null) {
                    _receivers = new ReceiversListCollection(this);
                    _receivers.Load(RootNode.SelectSingleNode(ReceiversElement));
                }
                return _receivers;
            }
        }

        public BlackListCollection BlackLists {
            get {
                if (_blackLists == null) {
                    _blackLists = new BlackListCollection(this);
                    _blackLists.Load(RootNode.SelectSingleNode(Mailing.BlackListsElement));
                }

                return _blackLists;
            }
        }

        public GlobalScript GlobalScript {
            get {
                if (_globalScript == null) {
                    _globalScript = new GlobalScript(this);
                }
                return _globalScript;
            }
        }

        public ContentCollection Contents {
            get {
                // Any failure while loading gives an empty, uncached collection, so the next
                // access tries the load again.
                try {
                    if (_contents == null) {
                        _contents = new ContentCollection();
                        _contents.Load(RootNode.SelectSingleNode(Mailing.ContentsElement) as XmlElement);
                    }
                    return _contents;
                } catch (Exception) {
                    _contents = null;
                    return new ContentCollection();
                }
            }
            set { _contents = value; }
        }

        public XmlDocument QueryStore(object xmlQuery) {
            return XmlHelper.GetXmlDocFromObject(MilMailerMailing.QueryStore(xmlQuery));
        }

        public XmlDocument GetProjectTree() {
            return XmlHelper.GetXmlDocFromObject(MilMailerMailing.GetProjectTree());
        }

        private void SaveObjectsInMil() {
            XmlElement element = RootNode as XmlElement;
            Project.Save(element);
            Mailer.Save(element);
            Render.Save(element);
            Header.Save(element);
            Smime.Save(element);
            // Statistics are saved only when they were loaded, avoiding a load just to write it
            // back.
            if (_statistics != null) {
                Statistics.Save(element);
            }
            Receivers.Save(element);
            BlackLists.Save(element);
            Contents.Save(element);
            MessageProcessor.Save(element);
            Dialing.Save(element);
            Sms.Save(element);
        }

        internal void NotifyRender() {
            if (RenderStateChanged != null) {
                RenderStateChanged(this, EventArgs.Empty);
            }
        }

        internal void NotifyMailer() {
            if (MailerStateChanged != null) {
                MailerStateChanged(this, EventArgs.Empty);
            }
        }
    }
}
