/*
 * Base for delivery reports: subclasses supply the sent, failed and bounced figures, and delivered
 * and spam complaints are derived from them and from the receiver total.
 */
using welnoRen.Resources;

namespace welnoRen.Model.Tracking {
	using Filtering;

	public abstract class DeliveriesReportBase : Report {
		private readonly DeliveriesReportFilter _filter;

		public abstract Statistic Sent { get; set; }

		public abstract Statistic Failed { get; set; }

		public abstract Bounce Bounced { get; set; }

		protected DeliveriesReportBase(Reports owner, DeliveriesReportFilter filter) : base(owner) {
			_filter = filter;
		}

		protected DeliveriesReportFilter Filter {
			get {
				return _filter;
			}
		}

		public Statistic SpamComplaints {
			get {
				return new Statistic(0, TotalMessages, "TrackingStatisticSpamComplaints");
			}
		}

		public Statistic Delivered {
			get {
				// Delivered counts sent minus bounced out of sent plus failed; for example, 100
				// sent, 5 bounced and 10 failed give 95 out of 110.
				return new Statistic((Sent.Value - Bounced.Value), (Sent.Value + Failed.Value), "TrackingStatisticDelivered");
			}
		}

		public override int TotalMessages {
			get {
				// The owner is asked for the receiver total only on the first read, and the cached
				// value is returned after that.
				if(!_totalMessages.HasValue) {
					_totalMessages = _owner.GetTotalReceivers(_filter);
				}
				return _totalMessages.Value;
			}
		}

	}

}
