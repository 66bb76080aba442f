using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using welnoRen.Model.Collections;

namespace welnoRen.Model
{
	#region FolderChangeEventArgs

	/// <summary>
    /// Folder messages count and size change event arguments.
    /// </summary>
    public sealed class FolderChangeEventArgs : EventArgs
    {
    	private readonly int folderId;
		
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="T:FolderChangeEventArgs">FolderChangeEventArgs</see> class.
		/// </summary>
		/// <param name="messageCount"> New number of messages in the folder.</param>
		/// <param name="size">New size of the folder.</param>
		/// <param name="folderId">The id of the folder.</param>
		public FolderChangeEventArgs(int messageCount, long size, int folderId)
		{
			this.messageCount = messageCount;
			this.size = size;
			this.folderId = folderId;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Gets the new number of messages in the folder.
		/// </summary>
		/// <value>Message number.</value>
		public int MessageCount
		{
			get { return messageCount; }
		}
	    private readonly int messageCount;

		/// <summary>
		/// Gets the new size of the folder.
		/// </summary>
		/// <value>The folder size in bytes.</value>
		public Int64 Size
		{
			get { return size; }
		}
	    private readonly Int64 size;

	    /// <summary>
	    /// Gets the id of the changed folder.
	    /// </summary>
	    /// <value>Folder id.</value>
	    public int FolderId
	    {
	       get { return folderId; }
	    }

    	#endregion Public Properties
    }

	#endregion FolderChangeEventArgs

	#region FolderCreateEventArgs

	/// <summary>
    /// Folder creation event arguments.
    /// </summary>
    public sealed class FolderCreateEventArgs : EventArgs
    {

		#region Constructors

		/// <summary>
		///  Initializes a new instance of the 
		///  <see cref="T:FolderCreateEventArgs">FolderCreateEventArgs</see> class.
		/// </summary>
		/// <param name="name">Created folder name.</param>
		/// <param name="parentId">The parent id of created folder.</param>
		/// <param name="folderId">The id of created folder.</param>
		public FolderCreateEventArgs(string name, long parentId, long folderId)
		{
			_name = name;
			_parentId = parentId;
			_folderId = folderId;
		}

		#endregion Constructors

		#region Public Properties

	    /// <summary>
		/// Gets the created folder's name.
		/// </summary>
		/// <value>Folder name.</value>
		public string Name
		{
			get { return _name; }
		}
		private readonly string _name;

		/// <summary>
		/// Gets the parent folder id of the created folder.
		/// </summary>
		/// <value>Folder id.</value>
		public long ParentId
		{
			get { return _parentId; }
		}
	    private readonly long _parentId;

	    /// <summary>
	    /// Gets the id of created folder.
	    /// </summary>
	    /// <value>Folder id.</value>
	    public long FolderId
	    {
	       get { return _folderId; }
	    }
	    private readonly long _folderId;
    	#endregion Public Properties
    }

	#endregion FolderCreateEventArgs

	#region FolderDeleteEventArgs

	/// <summary>
    /// Folder deletion event arguments.
    /// </summary>
    public sealed class FolderDeleteEventArgs : EventArgs
    {

		#region Constructors

		/// <summary>
	    /// Initializes a new instance of the 
	    /// <see cref="T:FolderDeleteEventArgs">FolderDeleteEventArgs</see> class.
	    /// </summary>
	    /// <param name="folderId">Id of deleted folder.</param>
		public FolderDeleteEventArgs(long folderId)
		{
			this.folderId = folderId;
		}

		#endregion Constructors

		#region Public Properties

	    /// <summary>
	    /// Gets the id of deleted folder.
	    /// </summary>
	    /// <value>Folder id.</value>
	    public long FolderId
	    {
	    	get { return folderId; }
	    }
	    
	    private readonly long folderId;
    	#endregion Public Properties
    }

	#endregion FolderDeleteEventArgs

	/// <summary>
	/// Contain structure informations (Name, ...) and content (MessageCount, ...) 
	/// of a folder applied to the Message Management Server.
	/// </summary>
	public sealed class Folder
    {
    	private MessageFactory _messageFactory;
    	private readonly string _name;
    	private readonly long _id;
    	private readonly long _parentId;
		/// <summary>
		/// -1 marks the message count as not loaded yet; a null _size plays the same role for the
		/// size.
		/// </summary>
		private int _messageCount = -1;
		private ActivePlus.Text.ByteUnit _size;
    	private readonly List<long> _childrenIds = new List<long>();
		private readonly FolderFactory _factory;
		/// <summary>
		/// Indicate if the size and messageCount are up to date.
		/// </summary>
		private bool _dirty = false;

    	#region Constructors

    	internal Folder(string name, long id, long parentId, FolderFactory manager)
		{
			this._name = name;
			this._id = id;
			this._parentId = parentId;
			this._factory = manager;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Resolved on first use rather than in the constructor.
		/// </summary>
		private MessageFactory MessageFactory
		{
			get
			{
				if (_messageFactory == null)
					_messageFactory = _factory.Mailing.MessageFactory;
				// It is necessary to do this because the MessageFactory creates Folder instances.
				return _messageFactory;
			}
		}

		/// <summary>
		/// Gets the sub folders of this folder.
		/// </summary>
		/// <value>A <see cref="T:FolderCollection">FolderCollection</see> of folders.</value>
		public FolderCollection Folders
		{
			get
			{
				List<Folder> list = new List<Folder>(_childrenIds.Count);
				foreach (long id in _childrenIds)
					list.Add(_factory.FlatFolders[id]);
				return new FolderCollection(list);
			}
		}

    	/// <summary>
    	/// Gets the name of this folder or a localized string associated to it if it is a well-known folder.
    	/// </summary>
    	/// <value>Folder name.</value>
    	public string Name
    	{
    		get
    		{
				// Well-known folders store a resource key such as "WK_Inbox" as their name, and it
				// is shown localised; user folders show their raw name.
				if (Type != FolderType.Folder)
					return Resources.Resource.GetString(_name);
				else
    				return _name;
    		}
    	}

		/// <summary>
		/// Gets the parent folder of this folder.
		/// </summary>
		/// <value>
		/// A <see cref="T:Folder">Folder</see> if it is not root folder, <c>null</c> otherwise.
		/// </value>
		public Folder Parent
		{
			get
			{
				// A parent id of 0 marks the root, which has no parent.
				if (_parentId == 0)
					return null;
				else
					return _factory.FlatFolders[_parentId];
			}
		}

		/// <summary>
		/// Gets the ancestor of the folder.
		/// </summary>
		/// <value>
		/// The first ancestor of the hierarchy if it is a well-known folder, <b>this</b> otherwise.
		/// </value>
		public Folder Ancestor
		{
			get
			{
				// A well-known folder is its own ancestor; a user folder climbs until it reaches
				// the first well-known folder above it.
				if (Type != FolderType.Folder)
					return this;

				Folder parent = this;
				// Relies on every user folder having a well-known folder above it; otherwise
				// Parent becomes null at the root and the loop throws.
				do
					parent = parent.Parent;
				while (parent.Type == FolderType.Folder);
				return parent;
			}
		}

    	/// <summary>
    	/// Gets the folder type.
    	/// </summary>
    	/// <value>
    	/// Well known type if this folder is a well known one, 
    	/// <see cref="F:FolderType.Folder">FolderType.Folder</see> otherwise.
    	/// </value>
    	public FolderType Type
    	{
    		get { return FolderFactory.GetWellKnownFolderType(_name); }
    	}
    	
    	/// <summary>
    	/// Gets the number of messages in the folder.
    	/// </summary>
    	/// <value>Number of messages in the folder.</value>
    	public int MessageCount
    	{
    		get
    		{
    			// Reloads when the count has never been read or the folder is marked dirty; one
    			// query refreshes both count and size.
    			if (_messageCount == -1 || _dirty)
					SetMessageCountSize();
    			return _messageCount;
    		}
    		internal set
    		{
    			_messageCount = value;
    		}
    	}
    	
    	/// <summary>
    	/// Gets the size of the folder.
    	/// </summary>
    	/// <value>The folder's size in bytes.</value>
    	public ActivePlus.Text.ByteUnit Size
    	{
    		get
    		{
    			if (_size == null || _dirty)
					SetMessageCountSize();
    			return _size;
    		}
    		internal set
    		{
    			_size = value;
    		}
    	}

    	/// <summary>
    	/// Gets the id of the folder.
    	/// </summary>
    	/// <value>The folder's id.</value>
    	public long ID
    	{
    		get { return _id; }
    	}

		/// <summary>
		/// Gets a value indicating whether the folder is hidden, eg. the messages it contains will not be sent. 
		/// A folder is hidden if its ancestor is a <see cref="F:FolderType.Deleted">FolderType.Deleted</see> 
		/// well-known folder.
		/// </summary>
		/// <value>
		/// Is <c>true</c> if the folder is hidden, <c>false</c> otherwise.
		/// </value>
		public bool Hidden
		{
			// Any folder nested under the Deleted well-known folder is hidden, at whatever depth.
			get	{ return Ancestor.Type == FolderType.Deleted; }
		}

		/// <summary>
		/// Gets a value indicating whether the folder is dirty, eg. size and messageCount are not up to date.
		/// </summary>
		/// <value>
		/// Is <c>true</c> if the folder is dirty, <c>false</c> otherwise.
		/// </value>
		internal bool Dirty
		{
			get { return _dirty; }
			set { _dirty = value; }
		}

    	#endregion Public Properties

    	#region Internal Methods

    	internal void AddChildrenId(long id)
    	{
    		_childrenIds.Add(id);
    	}

    	internal void RemoveChildrenId(long id)
    	{
    		_childrenIds.Remove(id);
    	}

    	#endregion Internal Methods

    	#region Public Methods

		public Stream Export(out string fileName)
		{
			// The file name combines the mailing name and the display name, so well-known folders
			// export under their localised name.
			fileName = string.Format("{0} - {1}.csv", _factory.Mailing.Name, Name);
			return MessageFactory.ExportMessages(this);
		}

		#region Changing messages' folder

		/// <summary>
		/// Moves all the messages from this folder to the destination folder.
		/// </summary>
		/// <param name="destinationFolder">Recipient folder</param>
		public void MoveAllMessages(Folder destinationFolder)
		{
			MessageFactory.MoveMessages(this, destinationFolder);
		}

		/// <summary>
		/// Moves the messages with id ids from the folder to the destination folder.
		/// </summary>
		/// <param name="ids">List of the id of the messages.</param>
		/// <param name="destinationFolder">Recipient folder.</param>
		public void MoveMessages(IntegerCollection ids, Folder destinationFolder)
		{
			MessageFactory.MoveMessages(ids, destinationFolder);
		}

		/// <summary>
		/// Resends all the messages of the folder.
		/// </summary>
		public void ResendAllMessages()
		{
			MessageFactory.ResendMessages(this);
		}

		/// <summary>
		/// Resends the messages with the ids.
		/// </summary>
		/// <param name="ids">List of the id of the messages to resend.</param>
		public void ResendMessages(IntegerCollection ids)
		{
			MessageFactory.ResendMessages(ids);
		}

		/// <summary>
		/// Reprocesses all the messages of the folder, and move them to an error management folder.
		/// </summary>
		public void ReprocessAllMessages()
		{
			MessageFactory.ReprocessMessages(this);
		}

		/// <summary>
		/// Reprocesses the messages with the id, and move them to an error management folder.
		/// </summary>
		/// <param name="ids">List of the ids of the messages to process.</param>
		public void ReprocessMessages(IntegerCollection ids)
		{
			MessageFactory.ReprocessMessages(ids);
		}

		/// <summary>
		/// Redirects all the messages from the folder to the address in parameter, adding to the subject the address 
		/// that the message was supposed to be sent to (To).
		/// </summary>
		public void RedirectAllMessages(string receivers)
		{
			// MailAddressCollection.Add accepts a comma-separated list, so several receivers can
			// be passed in one string.
			MailAddressCollection addresses = new MailAddressCollection();
			addresses.Add(receivers);
			RedirectAllMessages(addresses);
		}

		/// <summary>
		/// Redirects all the messages from the folder to the address in parameter, adding to the subject the address 
		/// that the message was supposed to be sent to (To).
		/// </summary>
		/// <param name="receivers">Recipient address.</param>
		public void RedirectAllMessages(MailAddressCollection receivers)
		{
			MessageFactory.RedirectMessages(this, receivers);
		}

		/// <summary>
		/// Redirects the messages with the id given in parameter to the address in parameter, 
		/// adding to the subject the address  that the message was supposed to be sent to (To).
		/// </summary>
		/// <param name="ids">Messages id.</param>
		/// <param name="receivers">Recipient address.</param>
		public void RedirectMessages(IntegerCollection ids, string receivers)
		{
			MailAddressCollection addresses = new MailAddressCollection();
			addresses.Add(receivers);
			RedirectMessages(ids, addresses);
		}

		/// <summary>
		/// Redirects the messages with the id given in parameter to the address in parameter, 
		/// adding to the subject the address  that the message was supposed to be sent to (To).
		/// </summary>
		/// <param name="ids">Messages id.</param>
		/// <param name="receivers">Recipient address.</param>
		public void RedirectMessages(IntegerCollection ids, MailAddressCollection receivers)
		{
			MessageFactory.RedirectMessages(ids, receivers);
		}

		/// <summary>
		/// Deletes all the messages of the folder.
		/// </summary>
		public void DeleteAllMessages()
		{
			MessageFactory.DeleteMessages(this);
		}

		/// <summary>
		/// Deletes the messages with id in parameter.
		/// </summary>
		/// <param name="ids">Messages id.</param>
		public void DeleteMessages(IntegerCollection ids)
		{
			MessageFactory.DeleteMessages(ids);
		}

		#endregion Changing messages' folder

		/// <summary>
		/// Creates a sub folder to the folder.
		/// </summary>
		/// <param name="name">The name of the folder to add.</param>
		public void CreateFolder(string name)
		{
			_factory.CreateFolder(name, this);
		}

    	#region Query execution

		#region Getting messages information

		/// <overloads>
		/// Gets a collection of messages according to the criterias.
		/// </overloads>
		/// <summary>
		/// Gets a collection of the messages in the folder given the index of the first returned message and 
		/// the number of message to return.
		/// </summary>
		/// <param name="firstPosition">First message position.</param>
		/// <param name="pageSize">Number of messages to return.</param>
		/// <returns>
		/// A dictionary that contains the messages, keyed by message id. 
		/// The items are <see cref="T:Message">Messages</see>.
		/// </returns>
		public IDictionary<long, Message> GetMessages(int firstPosition, int pageSize)
		{
			return GetMessages(firstPosition, pageSize, FolderColumn.None, false);
		}

		/// <summary>
		/// Gets a collection of the messages in the folder given the index of the first returned message and 
		/// the number of message to return. 
		/// The returned collection is sorted relative to a column, in an ascending or descending index.
		/// </summary>
		/// <param name="firstPosition">First message position.</param>
		/// <param name="pageSize">Number of messages to return.</param>
		/// <param name="sortedField">
		/// A <see cref="T:FolderColumn">FolderColumn</see> which describes the column used to sort the collection.
		/// </param>
		/// <param name="desc">True to sort with an descending index, false otherwise</param>
		/// <returns>
		/// A dictionary that contains the messages, keyed by message id. 
		/// The items are <see cref="T:Message">Messages</see>.
		/// </returns>
		public IDictionary<long, Message> GetMessages(int firstPosition, int pageSize, FolderColumn sortedField,
															bool desc)
		{
			// FolderColumn.None maps to a null sort column, which GetMessages receives as-is.
			return MessageFactory.GetMessages(firstPosition, pageSize, this, GetFolderColumnString(sortedField), desc);
		}

		/// <summary>
		/// Gets the message with the id given in parameter.
		/// </summary>
		/// <param name="messageID">The id of the message to return.</param>
		/// <returns>
		/// A <see cref="T:Message">Message</see> if the message exist, <c>null</c> otherwise.
		/// </returns>
		public Message GetMessage(long messageID)
		{
			return MessageFactory.GetMessage(messageID);
		}

		#endregion Getting messages information

		/// <summary>
		/// Count and size come from a single store query so the two stay consistent; reading them
		/// clears the dirty flag.
		/// </summary>
		private void SetMessageCountSize()
		{
			KeyValuePair<int, ActivePlus.Text.ByteUnit> messageSizeCount = _factory.GetMessageSizeCount(ID);
			_messageCount = messageSizeCount.Key;
			_size = messageSizeCount.Value;
			if (_dirty)
				_dirty = !_dirty;
		}

		#endregion Query execution


		private static string GetFolderColumnString(FolderColumn column)
		{
			switch (column)
			{
				case FolderColumn.Date:		return "MessageDate";
				case FolderColumn.From:		return "From";
				case FolderColumn.Receiver:	return "X-Receiver";
				case FolderColumn.Sender:	return "X-Sender";
				case FolderColumn.Size:		return "Size";
				case FolderColumn.Status:	return "Status";
				case FolderColumn.Subject:	return "Subject";
				case FolderColumn.To:		return "To";
				default:					return null;
			}
		}

		#endregion Public Methods
    }
}
