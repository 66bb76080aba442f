using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// A file chosen per receiver: FileName holds record fields in braces, e.g.
	/// "%ProjectDir%\certificates\{CustomerId}.pdf", and each message gets the file its record
	/// names.
	/// </summary>
	[Serializable]
	public sealed class PersonalizedContent : Content
	{
		public PersonalizedContent() : base(FileContentType.Personalized)
		{
		}

		internal override void Save(XmlElement parent)
		{
			parent.AppendChild(PreSave(parent));
		}

		/// <summary>
		/// The file name must be given and must name at least one record field.
		/// </summary>
		public void Validate()
		{
			if (string.IsNullOrEmpty(FileName))
				throw Common.ResourceException("ErrEmptyFileName");
			if (!Common.ContainsRecordField(FileName))
				throw Common.ResourceException("ErrPersonalizedContentNoFieldFmt", FileName);
		}

		/// <summary>
		/// The files the receivers can get: those of the folder whose names fit the pattern, any
		/// record field standing for any text.
		/// </summary>
		public PersonalizedContentFileCollection GetFiles(Mailing mlg)
		{
			PersonalizedContentFileCollection files = new PersonalizedContentFileCollection();
			string path = Common.GetFullPath(mlg, FileName) ?? string.Empty;
			int cut = Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/'));
			if (cut <= 0)
				return files;
			string folder = path.Substring(0, cut);
			if (!Directory.Exists(folder))
				return files;

			string location = Common.GetRelativePath(mlg, folder);
			if (location == Constants.ProjectDir)
				location = string.Empty;
			string pattern = Regex.Replace(path.Substring(cut + 1), @"\{[^{}]*\}", "*");
			foreach (string file in Directory.GetFiles(folder, pattern))
				files.Add(new PersonalizedContentFile(file, location));
			return files;
		}
	}
}
