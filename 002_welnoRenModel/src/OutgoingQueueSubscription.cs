using System;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents the subscription of a queue.
    /// </summary>
    [Serializable]
    public class OutgoingQueueSubscription
    {
        #region Fields
        private readonly OutgoingQueue _queue;
        private Boolean _subscribed;
        #endregion
        #region Constructor
        internal OutgoingQueueSubscription(OutgoingQueue queue, Boolean subscribed)
        {
            _queue = queue;
            _subscribed = subscribed;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the name of the queue.
        /// </summary>
        public string Name
        {
            // The name is read from the queue each time, so the queue must not be null.
            get { return _queue.Name; }
        }
        /// <summary>
        /// Gets or sets a value indicating if the user with the configured
        /// role has subscribed the queue.
        /// </summary>
        public bool Subscribed
        {
            get { return _subscribed; }
            set { _subscribed = value; }
        }
        #endregion
    }
}
