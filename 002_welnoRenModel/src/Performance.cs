/*
 * Holds a snapshot of a mailing's rendering, sending and receiving statistics, read from the XML
 * that the mailing's MilMailerMailing returns. Refresh re-reads the totals and derives averages
 * and rates from them. The constructor calls Refresh once, and the properties return cached values
 * until the next Refresh. Reset clears the underlying counters and refreshes, so the snapshot
 * matches the cleared counters.
 */
using System;
using welnoRen.Resources;

namespace welnoRen.Model
{
    public sealed class Performance
    {
        private readonly Mailing _mailing;

        private int _renderedMessages;
        private int _sentMessages;
        private int _abortedMessages;
        private int _receivedMessages;
        private long _renderedBytes;
        private long _sentBytes;
        private long _receivedBytes;

        private TimeSpan _renderingTime;
        private TimeSpan _sendingTime;
        private TimeSpan _mxLookupTime;
        private TimeSpan _sentTimePerMessage;
        private TimeSpan _renderedTimePerMessage;
        private double _renderedMessagesPerSecond;

        private int _receivedBytesPerSecond;
        private int _renderedBytesPerSecond;
        private int _sentBytesPerSecond;

        /// <summary>
        /// Reads the statistics at once, so a new instance already holds values.
        /// </summary>
        internal Performance(Mailing mailing)
        {
            if (mailing == null)
                throw new ArgumentNullException("mailing");

            _mailing = mailing;
            this.Refresh();
        }

        /// <summary>
        /// Counters are stored as int and widened to long by these properties.
        /// </summary>
        public long RenderedMessages => _renderedMessages;

        public long RenderedBytes => _renderedBytes;

        public TimeSpan RenderingTime => _renderingTime;

        public double RenderedMessagesPerSecond => _renderedMessagesPerSecond;

        public TimeSpan RenderedTimePerMessage => _renderedTimePerMessage;

        public int RenderedBytesPerSecond => _renderedBytesPerSecond;

        public long AbortedMessages => _abortedMessages;

        public long ReceivedMessages => _receivedMessages;

        public int ReceivedBytesPerSecond => _receivedBytesPerSecond;

        public long SentMessages => _sentMessages;

        public long SentBytes => _sentBytes;

        public int SentBytesPerSecond => _sentBytesPerSecond;

        public TimeSpan SentTimePerMessage => _sentTimePerMessage;

        public long ReceivedBytes => _receivedBytes;

        public TimeSpan SendingTime => _sendingTime;

        public TimeSpan MXLookupTime => _mxLookupTime;

        public void Refresh()
        {
            XmlHelper stats = new XmlHelper(_mailing.MilMailerMailing.GetStatistics(), "xemill type=\"Statistics\"");

            _renderedMessages = stats.GetValue("totalMessagesRendered", 0);
            _sentMessages = stats.GetValue("totalMessagesSent", 0);
            _abortedMessages = stats.GetValue("totalMessagesAborted", 0);
            _renderedBytes = stats.GetValue("totalBytesRendered", 0L);
            _sentBytes = stats.GetValue("totalBytesSent", 0L);
            _receivedBytes = stats.GetValue("totalBytesReceived", 0L);
            _receivedMessages = stats.GetValue("totalMessagesReceived", 0);

            // Times arrive in milliseconds and are turned into TimeSpans below.
            int renderingMS = stats.GetValue("totalRenderTime", 0);
            int sendingMS = stats.GetValue("totalSendingTime", 0);

            _renderingTime = new TimeSpan(0, 0, 0, 0, renderingMS);
            _sendingTime = new TimeSpan(0, 0, 0, 0, sendingMS);

            _mxLookupTime = new TimeSpan(0, 0, 0, 0, stats.GetValue("totalMXLookupTime", 0));
            // The average send time divides sending ticks by messages sent: 2000 ms over 4
            // messages gives 500 ms. The zero check avoids an integer division by zero.
            _sentTimePerMessage = new TimeSpan(_sendingTime.Ticks == 0 || _sentMessages == 0 ? 0 : _sendingTime.Ticks / _sentMessages);

            // Bytes per second are truncated to int: 1,000,000 bytes sent in 4 s gives 250000. A
            // zero sending time gives 0 instead of a division by zero.
            _sentBytesPerSecond = _sendingTime.TotalSeconds == 0
                                      ? 0
                                      : (int)(_sentBytes / _sendingTime.TotalSeconds);

            // Rendering uses the same averaging as sending, guarded by the rendered-message count.
            _renderedTimePerMessage = _renderedMessages > 0
                                          ? new TimeSpan(_renderingTime.Ticks / _renderedMessages)
                                          : new TimeSpan(0L);
            _renderedBytesPerSecond = _renderingTime.TotalSeconds > 0 ?
                (int) (_renderedBytes/_renderingTime.TotalSeconds) : 0;
            // Kept as a double, so 3 messages rendered in 2 s give 1.5 rather than 1.
            _renderedMessagesPerSecond = _renderingTime.TotalSeconds > 0 ?
                _renderedMessages/_renderingTime.TotalSeconds : 0;
            // Received bytes are divided by the total sending time, with 0 when that time is zero.
            _receivedBytesPerSecond = _sendingTime.TotalSeconds > 0 ?
                (int) (_receivedBytes/_sendingTime.TotalSeconds) : 0;
        }

        public void Reset()
        {
            // Clears the counters held by MilMailerMailing, then re-reads them so this snapshot
            // does not keep the old totals.
            _mailing.MilMailerMailing.ResetStats();
            this.Refresh();
        }
    }
}
