/*
 * Click report for one domain. Its format and recurrence statistic are created on first read and
 * kept, unless the internal setters replace them.
 */
using welnoRen.Resources;
using welnoRen.Model.Tracking.Filtering;

namespace welnoRen.Model.Tracking {
	using Filtering;
	public class DomainClicksReport : ClicksReportBase {
		private MessageFormat _format;
		private RecurrenceStatistic _recurrence;

		public DomainClicksReport(Reports owner, Filter filter) : base(owner, filter){
		}

		public override MessageFormat Format {
			get {
				// If null was assigned through the setter, the next read creates a new instance,
				// so this getter never returns null.
				if (_format == null) {
					_format = new MessageFormat();
				}
				return _format;
			}
			internal set {
				_format = value;
			}
		}

		public override RecurrenceStatistic Recurrence {
			get {
				if(_recurrence==null) {
					_recurrence = new RecurrenceStatistic("TrackingGlobalClicks","TrackingUniqueClicks");
				}
				return _recurrence;
			}
			internal set {
				_recurrence = value;
			}
		}

	}

}
