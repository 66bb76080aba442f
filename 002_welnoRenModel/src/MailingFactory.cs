/*
 * Keeps one account's cache of Mailing objects and passes create, clone, rename and delete
 * requests on to the server's mailer component. The cache is filled at construction from the
 * mailer's XML listing, filtered by the account's security flags. It then follows the server's
 * MailingAdded and MailingClosed events. An added name is only queued, and is turned into a
 * Mailing the next time Mailings is read. A closed name is removed and its Mailing disposed. _lock
 * guards both the dictionary and the pending list, and disposal of removed mailings happens
 * outside it. Create and Clone call the mailer first, then look the new mailing up by name in the
 * target account's Mailings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Resources;
using System.Threading;
using System.Xml;

using welnoRen.Model.Exceptions;
using welnoRen.Model.Contents;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// Represents a factory that creates <see cref="Mailing"/> instances.
	/// </summary>
	internal sealed class MailingFactory : IDisposable
	{
		#region Fields

		private readonly Account _account;
		/// <summary>
		/// Cached mailings keyed by cleaned name; Dispose swaps it for null.
		/// </summary>
		private MailingDictionary _mailings;
		//mailings names which are on pending list
		private List<String> _pendingMailings;

		/// <summary>
		/// Guards both _mailings and _pendingMailings; every read or change of either happens
		/// inside lock on this object.
		/// </summary>
		private Object _lock;

		#endregion

		#region Constructor

		internal MailingFactory(Account account)
		{
			_lock = new Object();
			_account = account;
			_mailings = LoadMailings();

			//add some event handlers
			_account.OwnerServer.MailingClosed += new MailingEventHandler(OwnerServer_MailingClosed);
			_account.OwnerServer.MailingAdded += new MailingEventHandler(OwnerServer_MailingAdded);
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			MailingDictionary mailings;

			// Unsubscribing with new delegates over the same methods works because delegate
			// equality compares target and method.
			_account.OwnerServer.MailingClosed -= new MailingEventHandler(OwnerServer_MailingClosed);
			_account.OwnerServer.MailingAdded -= new MailingEventHandler(OwnerServer_MailingAdded);

			// The dictionary is detached under the lock, so each Mailing.Dispose call runs without
			// holding _lock.
			lock (_lock)
			{
				mailings = _mailings;
				_mailings = null;
			}

			if (mailings != null)
				foreach (Mailing mailing in mailings.Values)
					mailing.Dispose();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Accepts a name or an id: it extracts the name part, cleans it, rebuilds the id for the
		/// given account and asks the mailer to delete it. The local cache is not changed here;
		/// only the MailingClosed handler removes entries.
		/// </summary>
		internal void Delete(Account account, String mailingNameOrId)
		{
			if (account == null)
				throw new ArgumentNullException("account");

			if (mailingNameOrId == null)
				throw new ArgumentNullException("mailingNameOrId");

			if (mailingNameOrId.Length == 0)
				throw new ArgumentEmptyException("mailingNameOrId");

			string cleanName = Common.GetMailingName(mailingNameOrId);
			cleanName = GetCleanMailingName(cleanName);

			((welnoRenSrv.IMilMailer) OwnerServer.MilMailer).DeleteMailing(Common.GetMailingId(account, cleanName));
		}

		internal Mailing Clone(Mailing source, String destinationName, Account destination)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			if (destination == null)
				throw new ArgumentNullException("destination");

			// A missing name is derived from the source name, checked against this factory's
			// Mailings rather than the destination account's.
			if (String.IsNullOrEmpty(destinationName))
				destinationName = Common.GetClonedName(source.Name, Mailings);

			destinationName = GetCleanMailingName(destinationName);

			String destinationId = Common.GetMailingId(destination, destinationName);
			XmlHelper response = new XmlHelper(((welnoRenSrv.IMilMailer) OwnerServer.MilMailer).DuplicateMailing(source.ID, destinationId));

			// Any Error child in the DuplicateMailing response aborts the clone, and the nodes are
			// passed to the exception.
			XmlNodeList errorNodes = response.GetElement("xemill type=\"DuplicateMailing\"").SelectNodes("Error");
			if (errorNodes != null && errorNodes.Count > 0)
				throw new CloneMailingException(errorNodes);

			// Read back from the destination account's factory, not this one, since the copy
			// belongs to that account.
			return destination.MailingFactory.Mailings[destinationName];
		}

        internal Mailing Create(String accountName, String mailingName, bool overwriteIfExists, bool createDatabaseForMe, bool createHtmlContent, bool createTextContent, MailAddress from, String subject, String description)
        {
            if (accountName == null)
                throw new ArgumentNullException("accountName");

            if (accountName.Length == 0)
                throw new ArgumentEmptyException("accountName");

            // An unknown account name raises AccountNotFoundException; the full overload is then
            // called with no extra publish files.
            Account account = OwnerServer.AccountFactory.Accounts[accountName];
            if (account == null)
                throw new AccountNotFoundException(accountName);
            else
                return Create(account, mailingName, overwriteIfExists, createDatabaseForMe, createHtmlContent, createTextContent, from, subject, description, null);
        }
        
		/// <summary>
		/// The shorter overloads default to no overwrite, no receivers database, no body contents,
		/// and no sender, subject or description.
		/// </summary>
		internal Mailing Create(String accountName, String mailingName)
		{
			return Create(accountName, mailingName, false, false);
		}

		internal Mailing Create(String accountName, String mailingName, Boolean overwriteIfExists, Boolean createDatabaseForMe)
		{
			return Create(accountName, mailingName, overwriteIfExists, createDatabaseForMe, false, false, null, null, null);
		}

		internal Mailing Create(Account account, String mailingName)
		{
			return Create(account, mailingName, false, false, false, false, null, null, null, null);
		}

        internal Mailing Create(Account account, String mailingName, Boolean overwriteIfExists, Boolean createDatabaseForMe)
        {
            return Create(account, mailingName, overwriteIfExists, createDatabaseForMe, false, false, null, null, null, null);
        }

        /// <summary>
        /// Main creation path. It validates and cleans the name, resolves a clash, has the mailer
        /// create the mailing, and then fetches it from the cache. Next it fills in an empty
        /// project, publish files, an optional receivers database, bodies and header fields, and
        /// saves once at the end. The caller's files list is appended to, not copied.
        /// </summary>
        internal Mailing Create(Account account, String mailingName, Boolean overwriteIfExists, Boolean createDatabaseForMe, Boolean createHtmlContent, Boolean createTextContent, MailAddress from, String subject, String description, IList<PublishFile> files)
        {
            if (account == null)
                throw new ArgumentNullException("account");

            if (mailingName == null)
                throw new ArgumentNullException("mailingName");

            if (mailingName.Length == 0)
                throw new ArgumentEmptyException("mailingName");

            mailingName = GetCleanMailingName(mailingName);

            String mailingId = Common.GetMailingId(account, mailingName);

            Boolean mailingDirExists = false;
            lock (_lock)
            {
                // The clash check uses the target account's Mailings, which also materialises any
                // pending names before the lookup.
                mailingDirExists = account.Mailings.ContainsKey(mailingName);
            }

            if (mailingDirExists)
            {
                // With overwrite set, the existing mailing is deleted before the mailer creates
                // the new one under the same id.
                if (overwriteIfExists)
                {
                    Delete(account, mailingName);
                }
                else
                    throw new MailingExistsException();
            }

            ((welnoRenSrv.IMilMailer) OwnerServer.MilMailer).CreateMailing(mailingId);

            Mailing mailing = account.MailingFactory.Mailings[mailingName];

            //create an empty project
            mailing.ProjectDocument = new XmlHelper(XmlHelper.CreateEmptyXml());

            //Allow mailing files list to be non-empty
            //we need to add some files to prevent the root folder to be delete at the first project saving
            if (files == null)
                files = new List<PublishFile>(1);

            //dirty implementation to have the scripts uploaded to first project saving
            Boolean scriptAdded = false;
            // Case-insensitive match, so a caller-supplied file named Milset.vbs is kept and the
            // server's global script is not added.
            foreach (PublishFile p in files)
            {
                if (String.Compare(p.DestinationName, "Milset.vbs", true) == 0)
                {
                    scriptAdded = true;
                    break;
                }
            }

            if (!scriptAdded)
                files.Add(new PublishFile(Server.GlobalScriptFullName, "Milset.vbs"));

            if (createDatabaseForMe)
            {
                String connectionString, connectionStringWithoutFile;
                // The empty Access database is built in the server temp path; only its bytes are
                // published, under a project-unique name.
                FileInfo receiversFileInfo = mailing.CreateEmptyAccessDB(ListType.Receivers, Server.TemporaryPath, out connectionString, out connectionStringWithoutFile);
                String fileName = Common.GetUniqueFileName(mailing.ProjectDirectory, "receivers", ".mdb");
                // The stored connection string points into the project directory, so a unique name
                // of receivers.mdb becomes %ProjectDir%\receivers.mdb.
                connectionString = Common.GetFileConnectionString(String.Concat("%ProjectDir%",@"\",fileName));

                ReceiversList list = new ReceiversList(mailing, mailing.Receivers.DefaultListName, connectionString, connectionStringWithoutFile);
                list.Enabled = true;
                list.EmailColumn = new Data.Column(Resources.Resource.GetString("EmailField"));
                list.Channels[ChannelType.Email].Selected = true;
                list.FirstNameColumn = new Data.Column(Resources.Resource.GetString("FirstNameField"));
                list.LastNameColumn = new Data.Column(Resources.Resource.GetString("LastNameField"));
                // The SMS column is mapped only when the server license enables SMS.
                if (OwnerServer.License.Sms)
                {
                    list.SmsColumn = new Data.Column(Resources.Resource.GetString("SmsField"));
                }

                mailing.Receivers.Add(list);

                //load data from file info
                byte[] rawFileData = File.ReadAllBytes(receiversFileInfo.FullName);

                //remove Access db from fileinfo list
                try { receiversFileInfo.Delete(); }
                catch (IOException) { }

                files.Add(new PublishFile(rawFileData, fileName));
            }
            
            mailing.Project.Description = description;
            mailing.Header.Subject = subject;
            if (from != null)
            {
                mailing.Header.SmtpSender = from.Address;
                mailing.Header.From = from.ToString();
            }

            #region Output bodies
            if (createHtmlContent)
            {
                Content htmlBody = new FileContent();
                htmlBody.Name = Resource.GetString("HtmlBody");
                String fileName = Common.GetUniqueFileName(mailing.ProjectDirectory, htmlBody.Name, ".htm");
                htmlBody.ContainsScript = true;
                htmlBody.MessageBody = true;
                // The declared charset comes from the render code page, and the skeleton HTML
                // below is encoded with the render charset.
                htmlBody.ContentType = String.Format("text/html; charset={0}", OwnerServer.CharsetManager.GetCharsetFromCodePage(mailing.Render.CodePage));
                htmlBody.FileName = String.Format("{0}{1}{2}", "%ProjectDir%", Path.DirectorySeparatorChar, fileName);

                //update mailing
                Byte[] rawData = System.Text.Encoding.GetEncoding(mailing.Render.Charset.Name).GetBytes(
@"<html>
<head>
	<meta http-equiv=""content-type"" content=""text/html; charset=" + mailing.Render.Charset.ToString() + @""">
</head>
<body>
</body>
</html>");
                files.Add(new PublishFile(rawData, fileName));

                mailing.Contents.Add(htmlBody);
            }

            // When an HTML body also exists, the text body is a script that writes the HTML
            // content, found by the same resource name, converted to text. Otherwise the text file
            // is empty.
            if (createTextContent)
            {
                Content textBody = new FileContent();
                textBody.Name = Resource.GetString("TextBody");
                String fileName = Common.GetUniqueFileName(mailing.ProjectDirectory, textBody.Name, ".txt");
                textBody.ContainsScript = true;
                textBody.ContentType = "text/plain";
                textBody.MessageBody = true;
                // This path always uses a backslash, while the HTML body uses
                // Path.DirectorySeparatorChar.
                textBody.FileName = String.Format(@"{0}\{1}", "%ProjectDir%", fileName);

                //update mailing
                String asp = createHtmlContent 
                    ? String.Format(@"<%
	Response.Write HtmlToText(Mail.Contents(""{0}"").Data)
%>", Resource.GetString("HtmlBody"))
                    : String.Empty;
                    
                Byte[] rawData = System.Text.Encoding.GetEncoding(mailing.Render.Charset.Name).GetBytes(asp);
                files.Add(new PublishFile(rawData, fileName));

                mailing.Contents.Add(textBody);
            }
            #endregion

            //set initial mailing publish files
            foreach (PublishFile p in files)
            {
                mailing.PublishFiles.Add(p);
            }

            //set German mailings so that they don't record message open stats
            if (String.Compare(Thread.CurrentThread.CurrentUICulture.Name, "de-DE", true) == 0 ||
                String.Compare(Thread.CurrentThread.CurrentUICulture.Name, "de", true) == 0)
            {
                mailing.Statistics.Tracking.Anonymous = true;
            }

            //save the mailing
            mailing.Save();

            return mailing;
        }

		/// <summary>
		/// The old name is matched as given against this factory's Mailings, and only the new name
		/// is cleaned. The cache itself is left as it is.
		/// </summary>
		internal void Rename(String mailingName, String newName)
		{
			if (mailingName == null)
				throw new ArgumentNullException("mailingName");

			if (mailingName.Length == 0)
				throw new ArgumentEmptyException("mailingName");

			if (newName == null)
				throw new ArgumentNullException("newName");

			if (newName.Length == 0)
				throw new ArgumentEmptyException("newName");

			newName = GetCleanMailingName(newName);

			lock (_lock)
			{
				if (!Mailings.ContainsKey(mailingName))
					throw new MailingNotFoundException(mailingName);
			}

			String mailingId = Common.GetMailingId(_account, mailingName);
			((welnoRenSrv.IMilMailer) _account.OwnerServer.MilMailer).RenameMailing(mailingId, newName);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Before returning the cache, it turns queued names into Mailing objects. checkViewMails
		/// is true when the user can view neither mailings nor queues. A mailing is then added only
		/// if ViewTracking is set and it records message statistics. For example, with ViewMailings
		/// false, ViewQueues false and ViewTracking true, only mailings with
		/// RecordMessagesStatistics appear. The pending list is cleared even for names that were
		/// skipped.
		/// </summary>
		internal MailingDictionary Mailings
		{
			get
			{
				lock (_lock)
				{
					if (_pendingMailings != null)
					{
						foreach (String mailingName in _pendingMailings)
						{
							Security security = _account.Security;
							Boolean checkViewMails = !security.ViewMailings && !security.ViewQueues;

							if (!checkViewMails || security.ViewTracking)
							{
								Mailing mailing = new Mailing(_account, mailingName);

								if (!checkViewMails || mailing.Infos.RecordMessagesStatistics)
								{
									if (!_mailings.ContainsKey(mailingName))
										_mailings.Add(mailingName, mailing);
								}
							}
						}

						_pendingMailings = null;
					}

					return _mailings;
				}
			}
		}

		private Server OwnerServer
		{
			get { return _account.OwnerServer; }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Uses the same security filter as Mailings. If checkViewMails is true and ViewTracking is
		/// false, the mailer is not queried and the result is empty. Whitespace nodes are skipped,
		/// each remaining node's url attribute gives the name, and the first entry for a name is
		/// the one kept.
		/// </summary>
		private MailingDictionary LoadMailings()
		{
			Security security = _account.Security;
			Boolean checkViewMails = !security.ViewMailings && !security.ViewQueues;

			MailingDictionary mailings = new MailingDictionary();

			if (!checkViewMails || security.ViewTracking)
			{
				XmlHelper xmlRes = new XmlHelper(((welnoRenSrv.IMilMailer) OwnerServer.MilMailer).GetMailings(_account.Name));
				XmlNode mailingsNode = xmlRes.GetNode("xemill type=\"Mailings\"", true);
				foreach (XmlNode mailingNode in mailingsNode.ChildNodes)
				{
					if (mailingNode is XmlWhitespace)
						continue;

					String url = ((XmlElement)mailingNode).GetAttribute("url");
					String mailingName = Common.GetMailingName(url);
					Mailing mailing = new Mailing(_account, mailingName);

					if (!checkViewMails || mailing.Infos.RecordMessagesStatistics)
					{
						if (!mailings.ContainsKey(mailingName))
							mailings.Add(mailingName, mailing);
					}
				}
			}

			return mailings;
		}

		/// <summary>
		/// It removes the characters \ / * ? " &lt; &gt; |, trims whitespace at both ends and then
		/// trailing dots, and rejects results that are empty or longer than 60 characters. For
		/// example, "  News/Letter?.. " becomes "NewsLetter".
		/// </summary>
		internal static String GetCleanMailingName(String dirtyName)
		{
			if (String.IsNullOrEmpty(dirtyName))
			    throw new MailingNameEmptyException();
			
			// remove illegal mailing name chars (used to avoid file name
			// and path controversies in mailings directory
			System.Text.StringBuilder cleanName = new System.Text.StringBuilder(dirtyName.Length);
			foreach (char c in dirtyName)
			{
			    if ("\\/*?\"<>|".IndexOf(c) == -1)
			        cleanName.Append(c);
            }

			// Whitespace is trimmed before dots, so "abc ." ends as "abc " with its trailing space
			// kept.
			String cleanString = cleanName.ToString().TrimStart().TrimEnd().TrimEnd('.');
            if (cleanString.Length == 0)
			    throw new MailingNameEmptyException();

            if (cleanString.Length > 60)
                throw new MailingNameTooLongException();

			return cleanString;
		}

		/// <summary>
		/// Any cached Mailing for the name is dropped and disposed, and the name is queued once, so
		/// the next Mailings read builds a fresh instance.
		/// </summary>
		private void AddPending(String mailingName)
		{
			Mailing mailing = null;

			lock (_lock)
			{
				if (_mailings.ContainsKey(mailingName))
				{
					mailing = _mailings[mailingName];
					_mailings.Remove(mailingName);
				}

				if (_pendingMailings == null)
					_pendingMailings = new List<string>();

				if (!_pendingMailings.Contains(mailingName))
					_pendingMailings.Add(mailingName);
			}

			if (mailing != null)
				mailing.Dispose();
		}

		/// <summary>
		/// Clears the name from both the pending list and the cache, then disposes the removed
		/// Mailing outside the lock.
		/// </summary>
		private void Remove(String mailingName)
		{
			Mailing mailing;

			lock (_lock)
			{
				if (_pendingMailings != null && _pendingMailings.Contains(mailingName))
					_pendingMailings.Remove(mailingName);

				if (!_mailings.ContainsKey(mailingName))
					return;

				mailing = _mailings[mailingName];
				_mailings.Remove(mailingName);
			}

			if (mailing != null)
				mailing.Dispose();
		}
		#endregion

		#region EventHandlers

		//only put mailing in the pending list
		void OwnerServer_MailingAdded(object sender, MailingEventArgs e)
		{
			// Account names are compared case-insensitively; events for other accounts are
			// ignored.
			if (String.Compare(e.AccountName, _account.Name, true) == 0)
			{
				AddPending(e.MailingName);
			}
		}

		void OwnerServer_MailingClosed(object sender, MailingEventArgs e)
		{
			if (String.Compare(e.AccountName, _account.Name, true) == 0)
			{
				Remove(e.MailingName);
			}
		}
		#endregion
	}
}
