using System;
using System.Xml;

namespace welnoRen.Model
{
	/// <summary>
	/// The Project element of a mailing's project file: the project's own id, its description, the
	/// format version and the time of the last save.
	/// </summary>
	public sealed class MailingProject
	{
		private const string IdElement = "ID";
		private const string DescriptionElement = "Description";
		private const string VersionElement = "Version";
		private const string ModificationDateElement = "ModificationDate";

		private readonly Mailing _mailing;
		private string _id;
		private string _description;
		private Version _version;
		private DateTime _modificationDate;

		internal MailingProject(Mailing mailing)
		{
			_mailing = mailing;
		}

		/// <summary>
		/// Made once for a project that has none, and kept from then on.
		/// </summary>
		public string ID
		{
			get { return _id; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>
		/// The format version the project file was saved in; a project without one is taken as
		/// current.
		/// </summary>
		public Version Version
		{
			get { return _version; }
		}

		/// <summary>
		/// DateTime.MinValue for a project never saved.
		/// </summary>
		public DateTime ModificationDate
		{
			get { return _modificationDate; }
		}

		internal bool Load(XmlNode node)
		{
			XmlHelper helper = new XmlHelper((node as XmlElement) ?? _mailing.ProjectDocument.Document.CreateElement(Mailing.ProjectElement));
			_id = helper.GetValue(IdElement, string.Empty);
			if (_id.Length == 0)
				_id = Guid.NewGuid().ToString();
			_description = helper.GetValue(DescriptionElement, string.Empty);
			_version = new Version(helper.GetValue(VersionElement, Constants.ProjectVersion));
			string date = helper.GetValue(ModificationDateElement, string.Empty);
			_modificationDate = date.Length == 0 ? DateTime.MinValue : XmlHelper.ConvertFromXmlUtcDate(date).ToLocalTime();
			return true;
		}

		/// <summary>
		/// Rebuilds the Project element under parent; saving stamps the current version and time.
		/// </summary>
		internal void Save(XmlElement parent)
		{
			XmlElement element = (XmlElement) new XmlHelper(parent).Rebuild(Mailing.ProjectElement);
			XmlHelper helper = new XmlHelper(element);
			_version = new Version(Constants.ProjectVersion);
			_modificationDate = DateTime.Now;
			helper.SetValue(IdElement, _id, true);
			helper.SetValue(DescriptionElement, _description ?? string.Empty, true);
			helper.SetValue(VersionElement, _version.ToString(), true);
			helper.SetValue(ModificationDateElement, XmlHelper.ConvertToXmlUtcDate(_modificationDate), true);
			parent.AppendChild(element);
		}
	}
}
