using System;
using welnoRen.Resources;
using welnoRenClient;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents a collection of blacklists belonging to a mailing.
    /// </summary>
    [Serializable]
    public class BlackListCollection : ListCollection<BlackList>
    {
        /// <summary>
        /// Builds a new instance of welnoRen.Model.BlackListCollection.
        /// </summary>
        /// <param name="mailing">Cannot be null.</param>
        public BlackListCollection(Mailing mailing)
            :base(mailing)
        { 
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.BlackListCollection with supplied capacity.
        /// </summary>
        /// <param name="mailing">Cannot be null.</param>
        /// <param name="capacity">Negative value to specify no capacity.</param>
        public BlackListCollection(Mailing mailing, int capacity)
            :base(mailing, capacity)
        { 
        }

        /// <summary>
        /// Gets resource id use to create default list names.
        /// </summary>
        protected override string DefaultListNameResource
        {
            // Resource key used to build default names for new blacklists.
            get { return "MailingBlackListDefaultName"; }
        }

        /// <summary>
        /// Gets the enumerator element of this collection.
        /// </summary>
        protected override string ListsElement
        {
            // Fixed element name for this collection, read by the base class.
            get { return "Blacklists"; }
        }

        /// <summary>
        /// Gets the type of this collection.
        /// </summary>
        public override ListType Type
        {
            // Must stay consistent with the element name above.
            get { return ListType.Blacklists; }
        }
    }
}
