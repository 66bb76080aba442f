namespace welnoRen.Model
{
	/// <summary>
	/// A file to publish into a mailing's project: its bytes, or the path of a file to copy, and
	/// its name in the project. Without a source it stands for a folder to create.
	/// </summary>
	public sealed class PublishFile
	{
		private readonly object _source;
		private string _destinationName;

		public PublishFile(byte[] data, string destinationName)
		{
			_source = data;
			_destinationName = destinationName;
		}

		public PublishFile(string sourceFileName, string destinationName)
		{
			_source = sourceFileName;
			_destinationName = destinationName;
		}

		public PublishFile(string folderName)
		{
			_destinationName = folderName;
		}

		/// <summary>
		/// The name in the project; Mailing.WriteFile makes it relative to the project folder.
		/// </summary>
		public string DestinationName
		{
			get { return _destinationName; }
			set { _destinationName = value; }
		}

		/// <summary>
		/// The bytes, the source file's path, or null for a folder.
		/// </summary>
		public object GetSource()
		{
			return _source;
		}
	}
}
