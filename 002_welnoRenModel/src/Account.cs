using System;
using System.Collections.Generic;
using System.Xml;
using System.Net.Mail;
using welnoRen.Model.Exceptions;
using welnoRen.Model.Collections;
using welnoRen.Resources;
using welnoRenSrv;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents one named account on the server. Bindings, security and the mailing factory are
    /// built lazily on first access and then reused.
    /// </summary>
    public sealed class Account : IDisposable
    {
        private readonly string _name;
        private readonly AccountFactory _accountFactory;
        private Security _security;
        private MailingFactory _mailingFactory;
        private BindingDictionary _bindings;

        /// <summary>
        /// The name must be non-null and non-empty, and the factory non-null. The name can never
        /// change afterwards.
        /// </summary>
        internal Account(string name, AccountFactory factory)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (name.Length == 0)
                throw new ArgumentEmptyException("name");
            if (factory == null)
                throw new ArgumentNullException("factory");

            _name = name;
            _accountFactory = factory;
        }

        /// <summary>
        /// Gets the bindings that exist for this account.
        /// </summary>
        public BindingDictionary Bindings
        {
            get
            {
                // Built once per account. The license is read only on this first access, so later
                // license changes are not reflected in the cached dictionary.
                if (_bindings == null)
                {
                    // The capacity of 5 covers the four entries that can be added below.
                    Dictionary<BindingType, Binding> dics = new Dictionary<BindingType, Binding>(5);
                    License lic = _accountFactory.Server.License;

                    // Binding dictionary :
                    //      - Email is always there
                    //      - Sms binding only available with sms modules
                    //      - FirstName and LastName are always there
                    dics.Add(BindingType.Email, new Binding(BindingType.Email));
                    // Sms appears only when the license enables the sms module. Callers must check
                    // for the key before indexing it.
                    if (lic.Sms)
                        dics.Add(BindingType.Sms, new Binding(BindingType.Sms));
                    dics.Add(BindingType.FirstName, new Binding(BindingType.FirstName));
                    dics.Add(BindingType.LastName, new Binding(BindingType.LastName));
                    _bindings = new BindingDictionary(dics);
                }
                return _bindings;
            }
        }

        /// <summary>
        /// Gets this account name.
        /// Cannot be null or empty.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Gets the security manager for this account.
        /// </summary>
        public Security Security
        {
            get
            {
                if (_security == null)
                {
                    _security = new Security(this);
                }
                return _security;
            }
        }

        /// <summary>
        /// Gets all incoming queues known by the underlying SMTP server.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyDictionary<string, IncomingQueue> GetIncomingQueues()
        {
            // Keys are case-insensitive. Two queues whose names differ only by case make Add
            // throw.
            IDictionary<string, IncomingQueue> ret = new Dictionary<string, IncomingQueue>(16, StringComparer.InvariantCultureIgnoreCase);

            // Every call asks the server again. Nothing is cached here.
            string bstr = _accountFactory.Server.MilMailer.GetIncomingQueues(this.Name);
            XmlHelper xhelp = new XmlHelper(bstr, "xemill");

            XmlNodeList nodes = xhelp.RootNode.SelectNodes("queue");
            if (nodes != null)
            {
                foreach (XmlElement n in nodes)
                {
                    // GetAttribute returns an empty string when the attribute is missing, so a
                    // second nameless queue also makes Add throw.
                    string name = n.GetAttribute("name");
                    ret.Add(name, new IncomingQueue(name));
                }
            }
            return new ReadOnlyDictionary<string, IncomingQueue>(ret);
        }

        /// <summary>
        /// Gets all outgoking queues known by the underlying SMTP server.
        /// </summary>
        /// <returns></returns>
        public OutgoingQueueDictionary GetOutgoingQueues()
        {
            Dictionary<string, OutgoingQueue> ret = new Dictionary<string, OutgoingQueue>(StringComparer.InvariantCultureIgnoreCase);

            string bstr = _accountFactory.Server.MilMailer.GetOutgoingQueues(this.Name);
            XmlHelper xhelp = new XmlHelper(bstr, "xemill");

            XmlNodeList nodes = xhelp.RootNode.SelectNodes("queue");
            if (nodes != null)
            {
                foreach (XmlElement n in nodes)
                {
                    string name = n.GetAttribute("name");
                    ret.Add(name, new OutgoingQueue(name));
                }
            }

            // The root is expected to carry a simulate attribute. Only the exact lowercase value
            // "yes" enables simulation.
            bool simulate = xhelp.RootNode.Attributes["simulate"].Value == "yes";
            return new OutgoingQueueDictionary(ret, simulate);
        }

        /// <summary>
        /// Gets all shared lists from this account.
        /// </summary>
        /// <returns></returns>
        public List<string> GetSharedListNames()
        {
            List<string> ret = new List<string>();
            string bstr = _accountFactory.Server.MilMailer.GetSharedLists(this.Name);
            XmlHelper xhelp = new XmlHelper(bstr, "xemill");
            // Names keep the server's order, and duplicates are not removed.
            foreach (XmlElement node in xhelp.RootNode.SelectNodes("list"))
            {
                string name = node.GetAttribute("name");
                ret.Add(name);
            }
            return ret;
        }

        /// <summary>
        /// Gets the server that own(s) this account.
        /// </summary>
        public Server OwnerServer
        {
            get { return _accountFactory.Server; }
        }

        /// <summary>
        /// Gets all mailings for this user.
        /// To avoid sql request time-consuming, retrieves all mailings from server, 
        /// then store thoses in memory.
        /// </summary>
        public MailingDictionary Mailings
        {
            get { return this.MailingFactory.Mailings; }
        }

        /// <summary>
        /// Gets a new name corresponding to the culture for a new mailing.
        /// </summary>
        /// <returns></returns>
        public string DefaultNewMailingName
        {
            // Probes for a free name. The bare name counts as the first, so numbering starts at 2.
            // Example: if "N" and "N (2)" exist and are valid, the result is "N (3)".
            get
            {
                // Get a name which doesn't exist yet
                int i = 2;
                string name = Resource.GetString("MailingDefaultName");
                string nameFmt = name + " ({0})";
                {
                    // A mailing that exists but is not valid counts as free, so its name can be
                    // returned.
                    Mailing m = this.Mailings.ContainsKey(name) ? this.Mailings[name] : null;
                    while (m != null && m.IsValid)
                    {
                        name = string.Format(nameFmt, i);
                        i++;
                        m = this.Mailings.ContainsKey(name) ? this.Mailings[name] : null;
                    }
                }
                return name;
            }
        }

        /// <summary>
        /// Gets the MailingFactory for this account.
        /// </summary>
        internal MailingFactory MailingFactory
        {
            get
            {
                // Dispose sets this field to null, so reading this property after Dispose creates
                // a fresh factory.
                if (_mailingFactory == null)
                {
                    _mailingFactory = new MailingFactory(this);
                }
                return _mailingFactory;
            }
        }

        /// <summary>
        /// Creates a new mailing for this user.
        /// </summary>
        /// <param name="mailingName"></param>
        /// <returns></returns>
        public Mailing CreateMailing(string mailingName)
        {
            return this.MailingFactory.Create(this, mailingName);
        }

        /// <summary>
        /// Creates a new mailing for this user.
        /// </summary>
        /// <param name="mailingName"></param>
        /// <param name="overwriteIfExists">True to overwrite existing mailing, throws an exception with same name otherwise.</param>
        /// <returns></returns>
        public Mailing CreateMailing(string mailingName, bool overwriteIfExists)
        {
            // Creates no database, no HTML or text content, and no sender, subject or description.
            return this.MailingFactory.Create(this, mailingName, overwriteIfExists, false, false, false, null, null, null, null);
        }

        /// <summary>
        /// Creates a new mailing for this user.
        /// </summary>
        /// <param name="mailingName"></param>
        /// <param name="overwriteIfExists">True to overwrite existing mailing, throws an exception with same name otherwise.</param>
        /// <param name="createDatabaseForMe">True to create a default database for this mailing.</param>
        /// <param name="createHtmlContent">True to create HTML content for this mailing.</param>
        /// <param name="createTextContent">True to create Text content for this mailing.</param>
        /// <param name="from"></param>
        /// <param name="subject"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public Mailing CreateMailing(string mailingName, bool overwriteIfExists, bool createDatabaseForMe, bool createHtmlContent, bool createTextContent, MailAddress from, string subject, string description)
        {
            return this.MailingFactory.Create(this, mailingName, overwriteIfExists, createDatabaseForMe, createHtmlContent, createTextContent, from, subject,description, null);
        }

        /// <summary>
        /// Deletes a mailing.
        /// </summary>
        /// <param name="mailingName"></param>
        public void DeleteMailing(string mailingName)
        {
            this.MailingFactory.Delete(this, mailingName);
        }

        /// <summary>
        /// Duplicates a mailing on its owner account.
        /// </summary>
        /// <param name="mailingName"></param>
        /// <param name="duplicateMailingName"></param>
        /// <returns></returns>
        public Mailing CloneMailing(string mailingName, string duplicateMailingName)
        {
            // Same-account duplicate: this account is both source and destination.
            return CloneMailing(mailingName, duplicateMailingName, this);
        }

        /// <summary>
        /// Duplicates a mailing on another account.
        /// </summary>
        /// <param name="mailingName"></param>
        /// <param name="duplicateMailingName"></param>
        /// <param name="destinationAccount">Cannot be null.</param>
        /// <returns></returns>
        public Mailing CloneMailing(string mailingName, string duplicateMailingName, Account destinationAccount)
        {
            // The source name is normalised by Common.GetMailingName before the lookup. The
            // duplicate name is passed on unchanged.
            Mailing source = this.Mailings[Common.GetMailingName(mailingName)];
            return this.MailingFactory.Clone(source, duplicateMailingName, destinationAccount);
        }

        /// <summary>
        /// Renames a mailing.
        /// </summary>
        /// <param name="mailingName"></param>
        /// <param name="newName"></param>
        public void RenameMailing(string mailingName, string newName)
        {
            this.MailingFactory.Rename(mailingName, newName);
        }

        #region IDisposable Membres

        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Only the mailing factory is released. Security and bindings stay cached. Calling
            // Dispose twice is harmless because the field is cleared.
            if (_mailingFactory != null)
            {
                _mailingFactory.Dispose();
                _mailingFactory = null;
            }
        }

        #endregion
    }
}
