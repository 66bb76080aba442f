using System.IO;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// One of the files a personalized content can send.
	/// </summary>
	public sealed class PersonalizedContentFile
	{
		private readonly string _fullName;
		private readonly string _relativeLocation;

		internal PersonalizedContentFile(string fullName, string relativeLocation)
		{
			_fullName = fullName;
			_relativeLocation = relativeLocation;
		}

		public string Name
		{
			get { return Path.GetFileName(_fullName); }
		}

		/// <summary>
		/// The folder below the project folder (empty at its top), or the full folder outside it.
		/// </summary>
		public string RelativeLocation
		{
			get { return _relativeLocation; }
		}

		public long Size
		{
			get { return new FileInfo(_fullName).Length; }
		}

		public string ContentType
		{
			get { return System.Web.MimeMapping.GetMimeMapping(Name); }
		}

		public byte[] GetBytes()
		{
			return File.ReadAllBytes(_fullName);
		}
	}
}
