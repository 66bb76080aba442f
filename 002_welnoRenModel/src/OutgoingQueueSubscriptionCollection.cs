using System.Collections.Generic;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents the list of the subscriptions to the queues;
    /// An element for each outgoing queue is available.
    /// </summary>
    public class OutgoingQueueSubscriptionCollection : List<OutgoingQueueSubscription>
    {
        #region Fields
        private bool _allAvailable;
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating wether all queues are available for subscription.
        /// </summary>
        public bool AllAvailable
        {
            get { return _allAvailable; }
            set { _allAvailable = value; }
        }
        #endregion
    }
}
