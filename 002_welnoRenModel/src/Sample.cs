using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace welnoRen.Model
{
	/// <summary>
	/// A sample mailing shipped with the server: a folder samples\&lt;name&gt; under the server's
	/// root holding the files of its project (&lt;name&gt;.mil and what it uses).
	/// </summary>
	public sealed class Sample
	{
		private readonly string _directory;

		internal Sample(string directory)
		{
			_directory = directory;
		}

		public string Name
		{
			get { return Path.GetFileName(_directory); }
		}

		/// <summary>
		/// The description of the sample's project, empty when it has none.
		/// </summary>
		public string Description
		{
			get
			{
				string file = Path.Combine(_directory, Name + ".mil");
				if (!File.Exists(file))
					return string.Empty;
				XmlDocument project = new XmlDocument();
				project.XmlResolver = null;
				project.Load(file);
				XmlNode description = project.SelectSingleNode("xmil/Project/Description");
				return description == null ? string.Empty : description.InnerText;
			}
		}

		/// <summary>
		/// Copies the sample into a new mailing of the account, named after the sample (with " #n"
		/// added when the name is taken), and returns the new mailing's id.
		/// </summary>
		public string Open(Account account)
		{
			if (account == null)
				throw new ArgumentNullException("account");

			string name = account.Mailings.ContainsKey(Name) ? Common.GetClonedName(Name, account.Mailings.Keys) : Name;
			((welnoRenSrv.IMilMailer) account.OwnerServer.MilMailer).CreateMailing(Common.GetMailingId(account, name));
			// The engine has announced the mailing before CreateMailing returned.
			Mailing mailing = account.Mailings[name];

			List<PublishFile> files = new List<PublishFile>();
			foreach (string file in Directory.GetFiles(_directory, "*", SearchOption.AllDirectories))
			{
				string relativeName = file.Substring(_directory.Length + 1);
				if (string.Compare(relativeName, Name + ".mil", true) == 0)
					relativeName = mailing.ProjectFileName;
				files.Add(new PublishFile(file, relativeName));
			}
			mailing.WriteFile(files);
			// Saved once, as a created mailing is: its project gets its date and the global script.
			mailing.Save();
			return mailing.ID;
		}
	}
}
