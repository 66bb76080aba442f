using System;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents a queue to which a subscription may apply.
    /// </summary>
    [Serializable]
    public sealed class IncomingQueueSubscription
    {
        private readonly IncomingQueue _queue;
        private bool _subscribed;

        /// <summary>
        /// Name and InnerName are read through to the queue on each access, so the queue must not
        /// be null.
        /// </summary>
        internal IncomingQueueSubscription(IncomingQueue queue, bool subscribed)
        {
            _queue = queue;
            _subscribed = subscribed;
        }

        /// <summary>
        /// Gets the name of the underlying queue.
        /// </summary>
        public string Name
        {
            get
            {
                return _queue.Name;
            }
        }

        internal string InnerName
        {
            get
            {
                return _queue.InnerName;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this queue is subscribed.
        /// </summary>
        public bool Subscribed
        {
            get { return _subscribed; }
            // Changes only this object. Nothing here contacts the server.
            set { _subscribed = value; }
        }
    }
}
