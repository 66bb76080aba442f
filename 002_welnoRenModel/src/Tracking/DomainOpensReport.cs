/*
 * Opens report for one domain. The recurrence statistic is created on first read and kept, while
 * OpensOnly falls back to a new empty statistic.
 */
using welnoRen.Resources;
using welnoRen.Model.Tracking.Filtering;

namespace welnoRen.Model.Tracking {
	public sealed class DomainOpensReport : OpensReportBase {
		private Statistic _opensOnly;
		private RecurrenceStatistic _recurrence;

		public DomainOpensReport(Reports owner, OpensReportFilter filter) : base(owner, filter) {
		}

		public override Statistic OpensOnly {
			get {
				// The fallback is not stored, so each read returns a separate new instance until a
				// value is set.
				return _opensOnly ?? new Statistic("TrackingOpensOnly");
			}
			set {
				_opensOnly = value;
			}
		}

		public override RecurrenceStatistic Recurrence {
			get {
				if (_recurrence == null) {
					_recurrence = new RecurrenceStatistic("TrackingGlobalOpens", "TrackingUniqueOpens");
				}
				return _recurrence;
			}
			internal set {
				_recurrence = value;
			}
		}

	}

}
