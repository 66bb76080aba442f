using welnoRen.Model.Tracking.Filtering;

namespace welnoRen.Model.Tracking
{
	using Filtering;
	/// <summary>
	/// Defines a base clicks report.
	/// </summary>
	public abstract class ClicksReportBase : Report
	{
		private readonly Filter _filter;

		/// <summary>
		/// Gets the recurrence bound to this clicks report.
		/// </summary>
		public abstract RecurrenceStatistic Recurrence { get; internal set; }

		/// <summary>
		/// Gets the format bound to this clicks report.
		/// </summary>
		public abstract MessageFormat Format { get; internal set; }

		/// <summary>
		/// Initializes an instance of ClicksReportBase.
		/// </summary>
		/// <param name="owner">The reports owning this report.</param>
		/// <param name="filter">The filter bound to this report.</param>
		protected ClicksReportBase(Reports owner, Filter filter)
			: base(owner)
		{
			_filter = filter;
		}

		/// <summary>
		/// Gets the filter bound to this report.
		/// </summary>
		protected Filter Filter
		{
			get { return _filter; }
		}

		/// <inheritdoc />
		public override int TotalMessages
		{
			get
			{
				// The receiver count is fetched from the owner once per report and cached. Later
				// reads reuse it even if the underlying data changes.
				if (!_totalMessages.HasValue)
					_totalMessages = _owner.GetTotalReceivers(_filter);
				return _totalMessages.Value;
			}
		}
	}
}
