using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace welnoRen.Model.Contents
{
	/// <summary>
	/// A part of the mailing's message: a file, a web page or a file chosen per receiver. It is
	/// kept in the Contents element of the mailing as
	/// &lt;Content type="File|Http|Personalized" name=".." index="n"&gt;&lt;FileName/&gt;&lt;ContentType/&gt;&lt;Description/&gt;
	/// &lt;MessageBody&gt;yes|no&lt;/MessageBody&gt;&lt;Enabled&gt;No|Yes|Condition&lt;/Enabled&gt;&lt;Disposition/&gt;&lt;Encoding/&gt;&lt;LocaleId/&gt;
	/// &lt;Script/&gt;&lt;Zip/&gt;&lt;Pdf/&gt;&lt;EmbedImages/&gt;&lt;AlternateText/&gt;&lt;Conditions/&gt;[&lt;Http/&gt;]&lt;/Content&gt;.
	/// The order of the parts is Index; sorting compares it.
	/// </summary>
	[Serializable]
	public abstract class Content : ICloneable, IComparable
	{
		internal const string HttpElement = "Http";
		internal const string UserNameElement = "UserName";
		internal const string UserPasswordElement = "Password";
		internal const string CharsetElement = "Charset";
		internal const string EncodingTypeElement = "EncodingType";
		internal const string EncodingTypeFormUrlEncoded = "application/x-www-form-urlencoded";
		internal const string EncodingTypeMultiPartFormData = "multipart/form-data";
		internal const string SendElement = "Sending";
		internal const string ContentTypeHttpValue = "text/html";
		private const string ContentElement = "Content";

		private readonly FileContentType _type;
		private string _name;
		private string _fileName;
		private string _contentType;
		private string _description;
		private int _index = -1;
		private bool _messageBody;
		private YesNoCondition _enabled = YesNoCondition.Yes;
		private ContentConditionCollection _conditions = new ContentConditionCollection();
		private ContentDisposition _disposition = ContentDisposition.Attachment;
		private ContentEncoding _encoding = ContentEncoding.Automatic;
		private int _localeId;
		private bool _containsScript;
		private bool _compressToZip;
		private bool _convertToPdf;
		private bool _embedExternalImages;
		private bool _alternateText;

		protected Content(FileContentType type)
		{
			_type = type;
		}

		#region Properties
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// A path (relative to the project, "%ProjectDir%\..." or UNC), or the URL of a web page.
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}

		public virtual string ContentType
		{
			get { return _contentType; }
			set { _contentType = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>
		/// Position among the mailing's contents; -1 for none yet.
		/// </summary>
		public int Index
		{
			get { return _index; }
			set { _index = value; }
		}

		public bool MessageBody
		{
			get { return _messageBody; }
			set { _messageBody = value; }
		}

		/// <summary>
		/// A plain text body goes beside the HTML body as its alternative.
		/// </summary>
		public bool AlternateMessageBody
		{
			get { return _messageBody && IsAlternateMessageBodyCapable; }
		}

		public YesNoCondition Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>
		/// When Enabled is Condition, the content goes only into the messages these select.
		/// </summary>
		public ContentConditionCollection Conditions
		{
			get { return _conditions; }
		}

		public ContentDisposition Disposition
		{
			get { return _disposition; }
			set { _disposition = value; }
		}

		public ContentEncoding Encoding
		{
			get { return _encoding; }
			set { _encoding = value; }
		}

		/// <summary>
		/// Language of the part; 0 for the mailing's.
		/// </summary>
		public int LocaleId
		{
			get { return _localeId; }
			set { _localeId = value; }
		}

		public bool ContainsScript
		{
			get { return _containsScript; }
			set { _containsScript = value; }
		}

		public bool CompressToZip
		{
			get { return _compressToZip; }
			set { _compressToZip = value; }
		}

		public bool ConvertToPdf
		{
			get { return _convertToPdf; }
			set { _convertToPdf = value; }
		}

		public bool EmbedExternalImages
		{
			get { return _embedExternalImages; }
			set { _embedExternalImages = value; }
		}

		/// <summary>
		/// Whether a text alternative is made from this HTML.
		/// </summary>
		public bool AlternateText
		{
			get { return _alternateText; }
			set { _alternateText = value; }
		}

		public bool IsHttpContent
		{
			get { return _type == FileContentType.Http; }
		}

		public bool IsPersonalizedContent
		{
			get { return _type == FileContentType.Personalized; }
		}

		/// <summary>
		/// Web pages and personalized files have their own formats; files go by their media type.
		/// </summary>
		public FileFormat Format
		{
			get
			{
				if (IsHttpContent)
					return FileFormat.Http;
				if (IsPersonalizedContent)
					return FileFormat.Personalized;
				string type = MediaType;
				if (type == "text/html")
					return FileFormat.Html;
				if (type.StartsWith("text/"))
					return FileFormat.Text;
				if (type == "application/pdf")
					return FileFormat.Pdf;
				if (type == "application/zip" || type == "application/x-zip-compressed")
					return FileFormat.Zip;
				if (type.StartsWith("image/"))
					return FileFormat.Picture;
				return FileFormat.Unknown;
			}
		}

		/// <summary>
		/// Project files in HTML or text can be edited and saved.
		/// </summary>
		public bool IsSavable
		{
			get { return _type == FileContentType.File && (Format == FileFormat.Html || Format == FileFormat.Text); }
		}

		public bool IsMessageBodyCapable
		{
			get { return Format == FileFormat.Html || Format == FileFormat.Http; }
		}

		public bool IsAlternateMessageBodyCapable
		{
			get { return Format == FileFormat.Text; }
		}

		public bool IsScriptContainable
		{
			get { return Format == FileFormat.Html || Format == FileFormat.Text || Format == FileFormat.Http; }
		}

		public bool IsExternalImagesEmbeddable
		{
			get { return Format == FileFormat.Html || Format == FileFormat.Http; }
		}

		public bool IsAlternateTextAvailable
		{
			get { return IsExternalImagesEmbeddable; }
		}

		/// <summary>
		/// Attachments can be zipped, except zip files.
		/// </summary>
		public bool IsZipCompressible
		{
			get { return !_messageBody && Format != FileFormat.Zip; }
		}

		/// <summary>
		/// HTML and text attachments can be turned into PDF.
		/// </summary>
		public bool IsPdfConvertible
		{
			get { return !_messageBody && (Format == FileFormat.Html || Format == FileFormat.Text || Format == FileFormat.Http); }
		}
		#endregion

		#region Methods
		/// <summary>
		/// The type attribute of a content element; anything unknown is a file.
		/// </summary>
		public static FileContentType GetFileContentType(string type)
		{
			FileContentType value;
			return Enum.TryParse(type, true, out value) ? value : FileContentType.File;
		}

		/// <summary>
		/// A locale id from the language list; 0 (the mailing's) when it is none.
		/// </summary>
		public static int GetLocaleId(string value)
		{
			int localeId;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out localeId) ? localeId : 0;
		}

		public FileInfo GetFileInfo(Mailing mlg)
		{
			return new FileInfo(Common.GetFullPath(mlg, FileName));
		}

		/// <summary>
		/// When the file last changed; DateTime.MinValue for web pages, personalized contents and
		/// missing files.
		/// </summary>
		public DateTime GetLastWriteTime(Mailing mlg)
		{
			if (_type != FileContentType.File)
				return DateTime.MinValue;
			FileInfo file = GetFileInfo(mlg);
			return file.Exists ? file.LastWriteTime : DateTime.MinValue;
		}

		/// <summary>
		/// The file's path below the project folder.
		/// </summary>
		public string GetVirtualFileName(Mailing mlg)
		{
			return Common.GetRelativePath(mlg, GetFileInfo(mlg).FullName);
		}

		/// <summary>
		/// The folder of the file below the project folder; empty at the top of the project.
		/// </summary>
		public string GetVirtualDirectoryName(Mailing mlg)
		{
			string name = GetVirtualFileName(mlg).Replace('/', '\\');
			int slash = name.LastIndexOf('\\');
			return slash > 0 ? name.Substring(0, slash) : string.Empty;
		}

		/// <summary>
		/// The file's bytes: UNC files are read directly, project files through the engine.
		/// </summary>
		public byte[] GetBytes(Mailing mlg)
		{
			if (FileName != null && FileName.StartsWith(@"\\"))
				return File.ReadAllBytes(FileName);
			return mlg.ReadFile(FileName);
		}

		/// <summary>
		/// The encoding the mailing renders with.
		/// </summary>
		public System.Text.Encoding GetEncoding(Mailing mlg)
		{
			return System.Text.Encoding.GetEncoding(mlg.Render.CodePage);
		}

		public bool IsContentTypeTextHtml()
		{
			return MediaType == "text/html";
		}

		/// <summary>
		/// The conditions are copied into a list of their own; the conditions themselves are
		/// shared.
		/// </summary>
		public virtual object Clone()
		{
			Content copy = (Content)MemberwiseClone();
			copy._conditions = new ContentConditionCollection();
			copy._conditions.Operator = _conditions.Operator;
			foreach (ContentCondition condition in _conditions)
				copy._conditions.Add(condition);
			return copy;
		}

		public int CompareTo(object obj)
		{
			return _index.CompareTo(((Content)obj)._index);
		}

		/// <summary>
		/// False when the element is not a content or has no name.
		/// </summary>
		internal virtual bool Load(XmlNode node)
		{
			XmlElement element = node as XmlElement;
			if (element == null || element.GetAttribute("name").Length == 0)
				return false;

			XmlHelper helper = new XmlHelper(element);
			_name = element.GetAttribute("name");
			int index;
			_index = int.TryParse(element.GetAttribute("index"), out index) ? index : -1;
			_fileName = helper.GetValue("FileName", string.Empty);
			_contentType = helper.GetValue("ContentType", string.Empty);
			_description = helper.GetValue("Description", string.Empty);
			_messageBody = helper.GetValue("MessageBody", false);
			_enabled = (YesNoCondition)Enum.Parse(typeof(YesNoCondition), helper.GetValue("Enabled", YesNoCondition.Yes.ToString()), true);
			_disposition = (ContentDisposition)Enum.Parse(typeof(ContentDisposition), helper.GetValue("Disposition", ContentDisposition.Attachment.ToString()), true);
			_encoding = (ContentEncoding)Enum.Parse(typeof(ContentEncoding), helper.GetValue("Encoding", ContentEncoding.Automatic.ToString()), true);
			_localeId = helper.GetValue("LocaleId", 0);
			_containsScript = helper.GetValue("Script", false);
			_compressToZip = helper.GetValue("Zip", false);
			_convertToPdf = helper.GetValue("Pdf", false);
			_embedExternalImages = helper.GetValue("EmbedImages", false);
			_alternateText = helper.GetValue("AlternateText", false);
			_conditions = new ContentConditionCollection();
			XmlNode conditions = element.SelectSingleNode("Conditions");
			if (conditions != null)
				_conditions.Load(conditions);
			return true;
		}

		internal abstract void Save(XmlElement parent);

		/// <summary>
		/// Builds this content's element, not yet added to parent.
		/// </summary>
		internal XmlElement PreSave(XmlElement parent)
		{
			XmlElement element = parent.OwnerDocument.CreateElement(ContentElement);
			element.SetAttribute("type", _type.ToString());
			element.SetAttribute("name", _name);
			element.SetAttribute("index", _index.ToString(CultureInfo.InvariantCulture));
			XmlHelper helper = new XmlHelper(element);
			helper.SetValue("FileName", _fileName ?? string.Empty, true);
			helper.SetValue("ContentType", _contentType ?? string.Empty, true);
			helper.SetValue("Description", _description ?? string.Empty, true);
			helper.SetValue("MessageBody", YesNo(_messageBody), true);
			helper.SetValue("Enabled", _enabled.ToString(), true);
			helper.SetValue("Disposition", _disposition.ToString(), true);
			helper.SetValue("Encoding", _encoding.ToString(), true);
			helper.SetValue("LocaleId", _localeId, true);
			helper.SetValue("Script", YesNo(_containsScript), true);
			helper.SetValue("Zip", YesNo(_compressToZip), true);
			helper.SetValue("Pdf", YesNo(_convertToPdf), true);
			helper.SetValue("EmbedImages", YesNo(_embedExternalImages), true);
			helper.SetValue("AlternateText", YesNo(_alternateText), true);
			_conditions.Save(element);
			return element;
		}

		private static string YesNo(bool value)
		{
			return value ? XmlHelper.TrueValue : XmlHelper.FalseValue;
		}

		/// <summary>
		/// The media type of ContentType, lower case, without its parameters.
		/// </summary>
		private string MediaType
		{
			get { return (ContentType ?? string.Empty).Split(';')[0].Trim().ToLowerInvariant(); }
		}
		#endregion
	}
}
