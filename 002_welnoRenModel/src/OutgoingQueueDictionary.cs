using System;
using System.Collections.Generic;

using welnoRen.Model.Collections;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents the outgoing queues of a mailing.
    /// </summary>
    public sealed class OutgoingQueueDictionary : ReadOnlyDictionary<String, OutgoingQueue>
    {
        #region Fields
        /// <summary>
        /// Stays false unless it is set through the second constructor or the internal setter.
        /// </summary>
        private Boolean _simulateMode;
        #endregion

        #region Constructor
        internal OutgoingQueueDictionary(IDictionary<String, OutgoingQueue> dictonary) : base(dictonary)
        {
        }

        internal OutgoingQueueDictionary(IDictionary<String, OutgoingQueue> dictonary, Boolean simulateMode) : base(dictonary)
        {
            _simulateMode = simulateMode;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether the queues is in simulate mode.
        /// </summary>
		public Boolean SimulateMode
		{
            get { return _simulateMode; }
            internal set { _simulateMode = value; }
		}
        #endregion
    }

}
