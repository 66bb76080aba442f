/*
 * Carries one receiver domain's delivery figures, which DeliveriesReport.PerDomain sets from its
 * grouped rows; until then each getter creates a statistic bearing only its name, or a new Bounce.
 */
namespace welnoRen.Model.Tracking
{
	using Filtering;

	/// <summary>
	/// Deliveries to one receiver domain; its total is that domain's sent and failed messages.
	/// </summary>
	public sealed class DomainDeliveriesReport : DeliveriesReportBase
	{
		private Statistic _sent;
		private Statistic _failed;
		private Bounce _bounced;

		public DomainDeliveriesReport(Reports owner, DeliveriesReportFilter filter) : base(owner, filter)
		{
		}

		public override Statistic Sent
		{
			get { return _sent ?? (_sent = new Statistic("TrackingStatisticSent")); }
			set { _sent = value; }
		}

		public override Statistic Failed
		{
			get { return _failed ?? (_failed = new Statistic("TrackingStatisticFailed")); }
			set { _failed = value; }
		}

		public override Bounce Bounced
		{
			get { return _bounced ?? (_bounced = new Bounce()); }
			set { _bounced = value; }
		}

		public override int TotalMessages
		{
			// Derived from the setters, not the store: PerDomain sets Sent to total minus
			// failures, so Sent 8 and Failed 2 give back the domain's 10.
			get { return Sent.Value + Failed.Value; }
		}
	}
}
