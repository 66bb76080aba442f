/*
 * Builds the server's accounts on first request and caches them. It parses the server's XML list
 * of account names into Account objects that all share this factory and its server. Later reads
 * return the same dictionary, and disposal is passed on to each cached account.
 */
using System;
using System.Xml;
using welnoRenSrv;

namespace welnoRen.Model
{
    /// <summary>
    /// Manages a cache for account objects.
    /// </summary>
    internal sealed class AccountFactory : IDisposable
    {
        private readonly Server _server;
        private AccountDictionary _accounts;
        /// <summary>
        /// Guards the one-time load so that concurrent first reads build the dictionary only once.
        /// </summary>
        private object _lock;

        /// <summary>
        /// Builds a new instance of AccountFactory class.
        /// </summary>
        /// <param name="server">Cannot be null.</param>
        internal AccountFactory(Server server)
        {
            _server = server;
            _lock = new Object();
        }

        /// <summary>
        /// Gets all existing accounts.
        /// </summary>
        internal AccountDictionary Accounts
        {
            get
            {
                lock (_lock)
                {
                    if (_accounts == null)
                    {
                        AccountDictionary accounts = new AccountDictionary();
                        // Reached only while the cache is empty; within this class the result is
                        // never reloaded afterwards.
                        string raw = _server.MilMailer.GetAccounts();
                        XmlHelper xhelp = new XmlHelper(raw, "xemill type=\"accounts\"");
                        XmlElement accountsNode = xhelp.RootNode as XmlElement;
                        if (accountsNode != null)
                        {
                            // Selects the name attribute of each account child, so n.Value below
                            // is the account name itself.
                            XmlNodeList aNodes = accountsNode.SelectNodes("account/@name");
                            if (aNodes != null)
                            {
                                // A licence with tracking but without enterprise loads only the
                                // first listed account; with three accounts listed, the dictionary
                                // holds just the first.
                                bool autoLoadOnlyFirstAccount = !this.Server.License.Enterprise && this.Server.License.Tracking;
                                foreach (XmlNode n in aNodes)
                                {
                                    string aName = n.Value;
                                    // Add throws on a name already present under case-insensitive
                                    // comparison, for example "Sales" after "sales".
                                    accounts.Add(aName, new Account(aName, this));
                                    if (autoLoadOnlyFirstAccount)
                                        break;
                                }
                            }
                        }
                        // Assigned even when the XML yielded no accounts, so an empty result is
                        // cached too.
                        _accounts = accounts;
                    }
                    return _accounts;
                }
            }
        }

        /// <summary>
        /// Gets the server that own(s) this account.
        /// </summary>
        internal Server Server
        {
            get { return _server; }
        }

        #region IDisposable Membres

        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // If accounts were never loaded there is nothing to dispose; the cached dictionary
            // itself stays in place afterwards.
            if (_accounts != null)
            {
                foreach (Account account in _accounts.Values)
                {
                    account.Dispose();
                }
            }
        }

        #endregion
    }
}
