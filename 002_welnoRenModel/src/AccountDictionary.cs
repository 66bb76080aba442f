/*
 * Keeps accounts sorted by name, ignoring case under the invariant culture. It also offers a
 * filtered copy holding only the accounts allowed to create mailings, and positional access that
 * walks the sorted order.
 */
using System;
using System.Collections.Generic;

namespace welnoRen.Model
{
    /// <summary>
    /// Convenient class to manage account dictionaries.
    /// </summary>
    public sealed class AccountDictionary : SortedDictionary<string, Account>
    {
        internal AccountDictionary()
            : base(StringComparer.InvariantCultureIgnoreCase)
        { 
        }

        /// <summary>
        /// Gets all accounts that can create new mailings.
        /// </summary>
        public AccountDictionary WhoCanCreateMailings
        {
            get
            {
                AccountDictionary ret = new AccountDictionary();
                foreach (KeyValuePair<String, Account> pairkv in this)
                {
                    // Reading Security builds each account's security object on first use, so this
                    // filter can create one per account.
                    if (pairkv.Value.Security.CreateMailings)
                        ret.Add(pairkv.Key, pairkv.Value);
                }
                return ret;
            }
        }

        /// <summary>
        /// Gets the account at the specified position.
        /// </summary>
        public Account this[int index]
        {
            get
            {
                // An out-of-range index returns null instead of throwing.
                if (index < 0 || index >= this.Count)
                    return null;
                System.Collections.IEnumerator enumerator = this.GetEnumerator();
                // Steps index + 1 times from the start, so cost grows with the index; for index 2,
                // MoveNext runs three times and Current is the third pair in key order.
                for (int i = 0; i <= index; ++i)
                    enumerator.MoveNext();
                return ((System.Collections.Generic.KeyValuePair<string, Account>)enumerator.Current).Value;
            }
        }
    }
}
