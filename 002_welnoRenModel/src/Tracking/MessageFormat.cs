namespace welnoRen.Model.Tracking
{
	/// <summary>
	/// Clicks split by the format of the message part clicked in.
	/// </summary>
	public sealed class MessageFormat
	{
		private Statistic _html;
		private Statistic _text;
		private Statistic _unspecified;

		public Statistic Html
		{
			get { return _html ?? (_html = new Statistic("TrackingFormatHtml")); }
			set { _html = value; }
		}

		public Statistic Text
		{
			get { return _text ?? (_text = new Statistic("TrackingFormatText")); }
			set { _text = value; }
		}

		public Statistic Unspecified
		{
			get { return _unspecified ?? (_unspecified = new Statistic("TrackingFormatUnspecified")); }
			set { _unspecified = value; }
		}
	}
}
