// Stand-in for the welnoRen mail engine: the server-wide mailer. Accounts are the folders of the
// publishing folder, mailings the <account>@<name> folders; each change of a mailing is told to
// every connected client through OnMailingEvent before the call returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace welnoRenSrv
{
    public class MilMailerClass : IMilMailer
    {
        private const string MailerKey = Engine.SettingsKey + @"\Mailer";

        private static readonly string[] Rights =
            { "view project", "view queues", "view tracking", "create", "modify project", "modify tracking", "modify queues", "modify mailer" };

        public event _IMilMailerEvents_OnMailingEventEventHandler OnMailingEvent;

        public MilMailerClass()
        {
            Engine.Register(this);
        }

        internal void Raise(int status, string mailingId)
        {
            _IMilMailerEvents_OnMailingEventEventHandler handler = OnMailingEvent;
            if (handler != null)
                handler(status, mailingId);
        }

        /// <summary>
        /// Every signed-in user sees every account.
        /// </summary>
        public string GetAccounts()
        {
            string pub = Engine.PubDir;
            string[] names = Directory.Exists(pub) ? Directory.GetDirectories(pub).Select(Path.GetFileName).Where(n => n.IndexOf('@') < 0).ToArray() : new string[0];
            return Xml("accounts", names.OrderBy(n => n, StringComparer.OrdinalIgnoreCase).Select(n => new XElement("account", new XAttribute("name", n))));
        }

        /// <summary>
        /// Everything is allowed, unless the account folder holds a rights.xml of its own.
        /// </summary>
        public string GetRights(string account)
        {
            string file = Path.Combine(AccountDir(account), "rights.xml");
            if (File.Exists(file))
                return File.ReadAllText(file);
            return Xml("Rights", Rights.Select(r => new XElement("right", new XAttribute("type", r), "allowed")));
        }

        public string GetIncomingQueues(string account)
        {
            AccountDir(account);
            return Xml(null, Engine.Names(MailerKey, "IncomingQueues").Select(n => new XElement("queue", new XAttribute("name", n))));
        }

        /// <summary>
        /// The queues are the SMTPServers setting; "simulate" follows SimulateOutgoing, which is on
        /// unless set to 0: this stand-in sends nothing in any case.
        /// </summary>
        public string GetOutgoingQueues(string account)
        {
            AccountDir(account);
            object simulate = Engine.Setting(MailerKey, "SimulateOutgoing");
            XElement queues = new XElement("xemill", new XAttribute("simulate", simulate == null || Convert.ToInt32(simulate) != 0 ? "yes" : "no"),
                Engine.Names(MailerKey, "SMTPServers").Select(n => new XElement("queue", new XAttribute("name", n))));
            return queues.ToString();
        }

        /// <summary>
        /// A shared list is a database file &lt;name&gt;.mdb in the account folder.
        /// </summary>
        public string GetSharedLists(string account)
        {
            string[] files = Directory.GetFiles(AccountDir(account), "*.mdb");
            return Xml(null, files.Select(f => new XElement("list", new XAttribute("name", Path.GetFileNameWithoutExtension(f)))));
        }

        public object GetMailings(string account)
        {
            string prefix = Path.GetFileName(AccountDir(account)) + "@";
            var urls = Directory.GetDirectories(Engine.PubDir).Select(Path.GetFileName)
                .Where(n => n.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Select(n => new XElement("mailing", new XAttribute("url", account + "\\" + n.Substring(prefix.Length))));
            return Xml("Mailings", urls);
        }

        public void CreateMailing(string mailingId)
        {
            lock (Engine.Lock)
            {
                AccountDir(Engine.AccountName(mailingId));
                string dir = Engine.MailingDir(mailingId);
                if (Directory.Exists(dir))
                    throw Engine.Error("The mailing " + mailingId + " exists already.");
                Directory.CreateDirectory(Engine.ProjectDir(dir));
            }
            Engine.Raise(37, mailingId);
        }

        public void DeleteMailing(string mailingId)
        {
            lock (Engine.Lock)
                Directory.Delete(ExistingMailingDir(mailingId), true);
            Engine.Raise(34, mailingId);
        }

        /// <summary>
        /// Copies the project of a mailing, not its messages; failures come back as Error elements.
        /// </summary>
        public object DuplicateMailing(string sourceId, string destinationId)
        {
            XElement result = new XElement("xemill", new XAttribute("type", "DuplicateMailing"));
            try
            {
                lock (Engine.Lock)
                {
                    string source = ExistingMailingDir(sourceId);
                    AccountDir(Engine.AccountName(destinationId));
                    string destination = Engine.MailingDir(destinationId);
                    if (Directory.Exists(destination))
                        throw Engine.Error("The mailing " + destinationId + " exists already.");
                    Copy(Engine.ProjectDir(source), Engine.ProjectDir(destination));
                    RenameProjectFile(destination, Engine.MailingName(sourceId), Engine.MailingName(destinationId));
                }
            }
            catch (Exception e)
            {
                result.Add(new XElement("Error", e.Message));
                return result.ToString();
            }
            Engine.Raise(37, destinationId);
            return result.ToString();
        }

        public void RenameMailing(string mailingId, string newName)
        {
            string newId = Engine.AccountName(mailingId) + "\\" + newName;
            lock (Engine.Lock)
            {
                string source = ExistingMailingDir(mailingId);
                string destination = Engine.MailingDir(newId);
                if (Directory.Exists(destination) && destination != source)
                    throw Engine.Error("The mailing " + newId + " exists already.");
                destination = Path.Combine(Engine.PubDir, Path.GetFileName(source).Split('@')[0] + "@" + newName);
                Directory.Move(source, destination);
                RenameProjectFile(destination, Engine.MailingName(mailingId), newName);
            }
            Engine.Raise(31, mailingId);
            Engine.Raise(37, newId);
        }

        /// <summary>
        /// Nothing is sent: a message made for a mailing goes where its sent messages go, the sent
        /// folder of its store; the log records it and where it would have gone.
        /// </summary>
        public void SendMessage(string outgoingQueue, welnoRenClient.IMilMessage message, string receiver)
        {
            if (!Engine.Names(MailerKey, "SMTPServers").Contains(outgoingQueue, StringComparer.OrdinalIgnoreCase))
                throw Engine.Error("Unknown outgoing queue: " + outgoingQueue);
            string text = string.Format("Test message \"{0}\" for {1} through {2}: simulated, not sent", message.GetHeader("Subject"), receiver, outgoingQueue);
            string mailingId = message is welnoRenClient.MimeEntity ? ((welnoRenClient.MimeEntity) message).MailingId : null;
            if (mailingId == null)
            {
                lock (Engine.Lock)
                    Engine.Log(Engine.PubDir, text);
                return;
            }
            List<int> events;
            Store.Use(ExistingMailingDir(mailingId), store =>
            {
                store.Add(Store.Sent, (byte[]) message.Source, "sent", receiver).SetAttributeValue("SendDate", Store.Now);
                store.Log(text);
                return 0;
            }, out events);
            foreach (int status in events.Distinct())
                Engine.Raise(status, mailingId);
        }

        private static string Xml(string type, object content)
        {
            XElement root = new XElement("xemill", content);
            if (type != null)
                root.SetAttributeValue("type", type);
            return root.ToString();
        }

        private static string AccountDir(string account)
        {
            string dir = Engine.Entry(Engine.PubDir, account);
            if (account.IndexOf('@') >= 0 || !Directory.Exists(dir))
                throw Engine.Error("Unknown account: " + account);
            return dir;
        }

        private static string ExistingMailingDir(string mailingId)
        {
            string dir = Engine.MailingDir(mailingId);
            if (!Directory.Exists(dir))
                throw Engine.Error("Unknown mailing: " + mailingId);
            return dir;
        }

        private static void RenameProjectFile(string mailingDir, string oldName, string newName)
        {
            string project = Engine.ProjectDir(mailingDir);
            string file = Engine.Entry(project, oldName + ".mil");
            if (File.Exists(file))
                File.Move(file, Path.Combine(project, newName + ".mil"));
        }

        internal static void Copy(string source, string destination)
        {
            Directory.CreateDirectory(destination);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(source))
                Copy(dir, Path.Combine(destination, Path.GetFileName(dir)));
        }
    }
}
