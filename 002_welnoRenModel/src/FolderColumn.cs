namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for FileFolder.
	/// </summary>
	public enum FolderColumn
	{
		/// <summary>
		/// None is zero and means no column is chosen.
		/// </summary>
		None,
		From,
		Receiver,
		To,
		Subject,
		Date,
		Status,
		Size,
		Sender
	}
}
