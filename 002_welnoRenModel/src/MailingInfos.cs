namespace welnoRen.Model
{
	/// <summary>
	/// The states of a mailing on the server, read once from the engine: render and mailer status,
	/// whether message statistics are recorded and how messages are tracked. Mailing drops it when
	/// the engine tells of a change.
	/// </summary>
	public sealed class MailingInfos
	{
		private readonly RenderStatus _renderStatus;
		private readonly MailerStatus _mailerStatus;
		private readonly bool _recordMessagesStatistics;
		private readonly TrackingMode _trackingMode;

		internal MailingInfos(Mailing mailing)
		{
			XmlHelper infos = new XmlHelper(mailing.MilMailerMailing.GetInfos(), "xemill type=\"Infos\"");
			_renderStatus = (RenderStatus) infos.GetValue("renderStatus", 0);
			_mailerStatus = (MailerStatus) infos.GetValue("mailerStatus", 0);
			_recordMessagesStatistics = infos.GetValue("statistics", false);
			_trackingMode = (TrackingMode) infos.GetValue("trackingMode", 0);
		}

		public RenderStatus RenderStatus
		{
			get { return _renderStatus; }
		}

		public MailerStatus MailerStatus
		{
			get { return _mailerStatus; }
		}

		public bool RecordMessagesStatistics
		{
			get { return _recordMessagesStatistics; }
		}

		public TrackingMode TrackingMode
		{
			get { return _trackingMode; }
		}

		/// <summary>
		/// A render can start unless one is under way or paused.
		/// </summary>
		public bool RenderCanStart
		{
			get { return !RenderCanStop && _renderStatus != RenderStatus.Stopping; }
		}

		public bool RenderCanStop
		{
			get { return _renderStatus == RenderStatus.Starting || _renderStatus == RenderStatus.Working || _renderStatus == RenderStatus.Paused; }
		}

		public bool RenderCanPause
		{
			get { return _renderStatus == RenderStatus.Working; }
		}
	}
}
