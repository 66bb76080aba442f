namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for FileFolder.
	/// </summary>
	public enum FolderType
	{
		/// <summary>
		/// Folder marks a user-created folder, as opposed to the fixed system folders listed before
		/// it.
		/// </summary>
		Root,
		Inbox,
		Outbox,
		Sent,
		Aborted,
		Deleted,
		Folder,
		/// <summary>
		/// Composition marks the folders under which messages may be processed again.
		/// </summary>
		Composition
	}
}
