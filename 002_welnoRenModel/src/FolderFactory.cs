using System;
using System.Collections.Generic;
using System.Xml;
using welnoRen.Model.Collections;

namespace welnoRen.Model
{
	/// <summary>
	/// Provides access and creation services to the folder applied to the Message Management Server.
	/// </summary>
	public sealed class FolderFactory
	{
		#region Public Constants
		
		/// <summary>
		/// Name of the root folder
		/// </summary>
		internal const string RootFolderName = "WK_Root";
		/// <summary>
		/// Name of the inbox folder
		/// </summary>
		internal const string InboxFolderName = "WK_Inbox";
		/// <summary>
		/// Name of the outbox folder
		/// </summary>
		internal const string OutboxFolderName = "WK_Outbox";
		/// <summary>
		/// Name of the sent folder
		/// </summary>
		internal const string SentFolderName = "WK_Sent";
		/// <summary>
		/// Name of the aborted folder
		/// </summary>
		internal const string AbortedFolderName = "WK_Aborted";
		/// <summary>
		/// Name of the deleted folder
		/// </summary>
		internal const string DeletedFolderName = "WK_Deleted";

		#endregion Public Constants

		#region Private Fields

		// Must be abstain from use, use FlatFolders and Folders instead.
		private FolderDictionary _flatFolders;
		// Must be abstain from use, use RootFolder instead.
		private long _rootFolderId;
		private readonly Mailing _mailing;
		/// <summary>
		/// The order only affects lookup; each name maps to its own FolderType in
		/// GetWellKnownFolderType.
		/// </summary>
		private static readonly string[] wellKnownFolders = new [] 
		{ RootFolderName, InboxFolderName, OutboxFolderName, SentFolderName, AbortedFolderName, DeletedFolderName };


		#endregion Private Fields

		#region Constructors

		internal FolderFactory(Mailing mailing)
		{
			if (mailing == null)
				throw new ArgumentNullException("mailing");

			_mailing = mailing;

			_rootFolderId = 0;
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Gets the type of a well-known folder.
		/// </summary>
		/// <param name="name">The name of the folder to check.</param>
		/// <returns>
		/// One of the values of <see cref="T:FolderType">FolderType</see>. 
		/// When the name provided is not the one of a well-known folder, 
		/// <see cref="F:FolderType.Folder">FolderType.Folder</see> is returned.
		/// </returns>
		internal static FolderType GetWellKnownFolderType(string name)
		{
			if (string.IsNullOrEmpty(name))
				return FolderType.Folder;

			// Names are matched case-insensitively, so "wk_inbox" is also treated as the Inbox
			// folder.
			foreach (string folderName in wellKnownFolders)
				if (string.Compare(folderName, name, true) == 0)
					switch (folderName)
					{
						case RootFolderName:		return FolderType.Root;
						case InboxFolderName:		return FolderType.Inbox;
						case OutboxFolderName:		return FolderType.Outbox;
						case SentFolderName:		return FolderType.Sent;
						case AbortedFolderName:		return FolderType.Aborted;
						case DeletedFolderName:		return FolderType.Deleted;
					}

			return FolderType.Folder;
		}

		/// <summary>
		/// Returns the folder having the given id.
		/// </summary>
		/// <param name="folderId">folder id.</param>
		/// <returns>
		/// The <see cref="T:Folder">Folder</see> with this id 
		/// if a folder with this id exists in the folder list,
		/// null otherwise.
		/// </returns>
		public Folder GetFolderById(long folderId)
		{
			// Going through FlatFolders loads the folder tree from the store on first use.
			if (!FlatFolders.ContainsKey(folderId))
				return null;
			return FlatFolders[folderId];
		}

		#region Manage folders creation and deletion

		/// <summary>
		/// Create a folder in the Message Management Server with the name name and insert it in the parent folder.
		/// </summary>
		/// <param name="name">The name of the folder to create in the Message Management Server.</param>
		/// <param name="parent">The parent folder in which insert the newly created folder.</param>
		/// <exception cref="ArgumentNullException">The parent folder is null.</exception>
		public void CreateFolder(string name, Folder parent)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");
			
			CreateFolder(name, parent.ID);
		}

		/// <summary>
		/// Create a folder in the Message Management Server with the name name and insert it in the parent folder.
		/// </summary>
		/// <param name="name">
		/// The name of the folder to create in the Message Management Server. 
		/// Have to contain at least one non-blank character.
		/// </param>
		/// <param name="parentId">The id of the parent folder.</param>
		/// <exception cref="ApplicationException">
		/// name is null or its trimmed length is 0, name is reserved for a well-known folder, 
		/// or the parent already contains a folder with this name.
		/// </exception>
		public void CreateFolder(string name, long parentId)
		{
			// Names are trimmed before every check, so "  Reports " and "Reports" count as the
			// same name.
			if (name != null)
				name = name.Trim();
			if (String.IsNullOrEmpty(name))
				throw new ApplicationException(Resources.Resource.GetString("ErrEmptyFolderName"));

			// Any name starting with "WK_", in any case, is refused because that prefix marks
			// well-known folders.
			if (name.IndexOf("WK_", StringComparison.InvariantCultureIgnoreCase) == 0)
				throw new ApplicationException(String.Format(Resources.Resource.GetString("ErrWellKnownFolderFmt"), name));

			// An unknown parent id is ignored silently rather than raising an error.
			if (FlatFolders.ContainsKey(parentId))
			{
				// Compares against Name, which is localised for well-known folders,
				// case-insensitively.
				foreach(Folder folder in FlatFolders[parentId].Folders)
					if (string.Compare(folder.Name, name, true) == 0)
						throw new ApplicationException(
							String.Format(Resources.Resource.GetString("ErrDuplicateFolderNameFmt"), folder.Name));

				// The name is HTML-encoded before being placed inside the query XML, so characters
				// such as < or & cannot break the markup.
				XmlElement resultElm = _mailing.QueryStore(
					String.Format("<query type=\"CreateFolder\"><parentId>{0}</parentId><name>{1}</name></query>",
					              parentId,
					              ActivePlus.Web.HttpUtility.HtmlEncode(name))).SelectSingleNode(
					              	"result[@type=\"CreateFolder\"]/folderId") as XmlElement;
				long id;
				// The local tree is updated only when the store returns a positive id; any other
				// reply leaves the cache unchanged, without an error.
				if ((resultElm != null) && long.TryParse(resultElm.InnerText, out id) && (id > 0))
					_AddFolder(name, id, parentId);
			}
	    }

		/// <summary>
		/// Delete a folder in the Message Management Server and remove it from its parent folder.
		/// </summary>
		/// <param name="folder">
		/// The folder in the Message Management Server to delete. 
		/// Should not contain any sub folders otherwise the operation will fail.
		/// </param>
		/// <exception cref="ArgumentNullException">The folder is null.</exception>
		public void DeleteFolder(Folder folder)
		{
			if (folder == null)
				throw new ArgumentNullException("folder");
			
			DeleteFolder(folder.ID);
		}

		/// <overloads>
		/// Delete a folder in the Message Management Server and remove it from its parent folder.
		/// </overloads>
		/// <summary>
		/// Delete a folder in the Message Management Server and remove it from its parent folder.
		/// </summary>
		/// <param name="folderId">
		/// The folder id of the folder in the Message Management Server to delete. 
		/// Should not contain any sub folders otherwise the operation will fail.
		/// </param>
		public void DeleteFolder(long folderId)
		{
			// Unknown ids are ignored; otherwise the store is asked to delete first and the local
			// tree is then updated unless the folder still has subfolders, which the store refuses.
			if (FlatFolders.ContainsKey(folderId))
			{
				_mailing.QueryStore(string.Format("<query type=\"DeleteFolder\"><folderId>{0}</folderId></query>",
			                                  folderId));
				if (FlatFolders[folderId].Folders.Count == 0)
					_DeleteFolder(folderId);
			}
		}

		#endregion Manage folders creation and deletion

		internal KeyValuePair<int, ActivePlus.Text.ByteUnit> GetMessageSizeCount(long folderId)
		{
			XmlElement result = _mailing.QueryStore(
				String.Format(
					"<query type=\"MessagesSizeCount\"><messages><folderId>{0}</folderId></messages></query>", folderId))
				.SelectSingleNode("result[@type=\"MessagesSizeCount\"]") as XmlElement;

			string messageNumberString = XmlHelper.GetFirstRowValue(result, "TotalMessage");
			// An empty or missing total counts as zero; a non-numeric one makes Parse throw.
			int messageNumber = int.Parse(string.IsNullOrEmpty(messageNumberString) ? "0" : messageNumberString);

			string sizeString = XmlHelper.GetFirstRowValue(result, "TotalSize");
			ActivePlus.Text.ByteUnit size =
				new ActivePlus.Text.ByteUnit(long.Parse(string.IsNullOrEmpty(sizeString) ? "0" : sizeString));

			return new KeyValuePair<int, ActivePlus.Text.ByteUnit>(messageNumber, size);
		}
		#endregion Public Methods

		#region Public Properties

		/// <summary>
		/// Gets the collection of the folders in the Message Management Server.
		/// </summary>
		/// <value>Folders one <see cref="T:Folder">Folder</see> per item.</value>
		public FolderCollection Folders
		{
			// Top-level folders are the children of the root, wrapped in a new collection on every
			// call.
			get { return new FolderCollection(RootFolder.Folders); }
		}

		/// <summary>
		/// Gets the root folder where all the folders are inserted.
		/// </summary>
		/// <value>Root <see cref="T:Folder">Folder</see></value>
		public Folder RootFolder
		{
			get
			{
				InitFolders();
				// If the store returned no folder named WK_Root, _rootFolderId stays 0 and this
				// lookup fails.
				return _flatFolders[_rootFolderId];
			}
		}

		internal FolderDictionary FlatFolders
		{
			get
			{
				InitFolders();
				return _flatFolders;
			}
		}

		/// <summary>
		/// Gets the Mailing to which belong the messages of the folder.
		/// </summary>
		/// <value>The <see cref="T:Mailing">Mailing</see> to which this folder belongs.</value>
		public Mailing Mailing
		{
			get { return this._mailing; }
		}

		#endregion Public Properties

		#region Private or Internal Methods

		private void InitFolders()
		{
			// An empty dictionary counts as not loaded, so a store that returns no folders is
			// queried again on every access.
			if (_flatFolders != null && _flatFolders.Count > 0)
				return;

			_rootFolderId = 0;
			_flatFolders = new FolderDictionary();

    		XmlElement result = _mailing.QueryStore("<query type=\"Folders\" />")
    			.SelectSingleNode("result[@type=\"Folders\"]") as XmlElement;
    		if (result == null)
    			return;
    		int folderIDIx = XmlHelper.GetFieldIndex(result, "FolderID");
    		int parentIDIx = XmlHelper.GetFieldIndex(result, "ParentID");
    		int nameIx = XmlHelper.GetFieldIndex(result, "Name");
    		XmlElement rows = result.SelectSingleNode("rows") as XmlElement;
    		if (rows == null)
    			return;
    		XmlNodeList rowList = rows.SelectNodes("row");
    		if (rowList == null)
    			return;
    		foreach (XmlElement row in rowList)
    		{
    			XmlNodeList values = row.SelectNodes("value");
    			if (values == null)
    				continue;
    			// Rows are read by column position, taken from the result's field list, not by
    			// element name.
    			long id = long.Parse(values[folderIDIx].InnerText);
    			long parentId = long.Parse(values[parentIDIx].InnerText);
    			string name = values[nameIx].InnerText;
    			if (name == RootFolderName)
    				_rootFolderId = id;
    			// Assumes each parent row comes before its children in the result; a child listed
    			// first makes this lookup throw.
    			if (parentId != 0)
    				_flatFolders[parentId].AddChildrenId(id);
    			// A duplicate folder id makes Add throw, because the dictionary does not accept
    			// the same key twice.
    			_flatFolders.Add(id, new Folder(name, id, parentId, this));
    		}
		}

		/// <summary>
		/// Does nothing when the parent is unknown or the id is already present, so adding the same
		/// folder twice is harmless.
		/// </summary>
		private void _AddFolder(string name, long id, long parentId)
		{
			Folder parent = GetFolderById(parentId);
			if (parent != null && !FlatFolders.ContainsKey(id))
			{
				FlatFolders.Add(id, new Folder(name, id, parentId, this));
				parent.AddChildrenId(id);
		}
		}

		/// <summary>
		/// Removes only this entry; ids of any subfolders stay in FlatFolders.
		/// </summary>
		private void _DeleteFolder(long id)
		{
			Folder delFolder = GetFolderById(id);
			if (delFolder == null)
				return;

			Folder parent = delFolder.Parent;
			if (parent != null)
				parent.RemoveChildrenId(delFolder.ID);
			FlatFolders.Remove(id);
		}

		#endregion Private or Internal Methods
	}
}
