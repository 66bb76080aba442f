using System;
using System.Collections.Generic;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents a case-insensitive dictionary of mailings by name.
    /// </summary>
    public class MailingDictionary : SortedDictionary<String, Mailing>
    {
        /// <summary>
        /// A lock object for callers that share the dictionary; the dictionary itself takes no
        /// lock.
        /// </summary>
        internal readonly Object objLock = new Object();

        /// <summary>
        /// Initialize a new instance of <see cref="MailingDictionary"/> class
        /// </summary>
        public MailingDictionary()
            : base(StringComparer.InvariantCultureIgnoreCase)
        {
        }
    }
}
