/*
 * Keeps one tracking filter of each of six kinds (deliveries, opens and clicks, each in a report
 * form and a data form) and keeps them in step. SaveFilter puts a filter in its own slot.
 * UpdateFilters then pushes that filter's sent setting, match operator and matches into the other
 * five, first creating any missing filter from the mailing's first sent date. The constructor
 * reads that date from the current mailing and saves null, which only creates all six filters.
 * Matches move whole between filters of the same family; between click and message filters only
 * shared columns cross over.
 */
using System;
using welnoRen.Model;
using welnoRen.Model.Tracking;
using welnoRen.Model.Tracking.Filtering;
using Filter = welnoRen.Model.Tracking.Filtering.Filter;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// Being serializable lets a bag and all six filters it holds be serialized together as one
	/// object graph.
	/// </summary>
	[Serializable]
	public sealed class TrackingFilterBag
	{
		/// <summary>
		/// Start date given to every filter that UpdateFilters creates. It is read once in the
		/// constructor, so filters created later still use the date from when the bag was built.
		/// </summary>
		private DateTime _firstSentDate;
		private DeliveriesReportFilter _deliveriesReportFilter;
		private OpensReportFilter _opensReportFilter;
		private ClicksReportFilter _clicksReportFilter;
		private DeliveriesDataFilter _deliveriesDataFilter;
		private OpensDataFilter _opensDataFilter;
		private ClicksDataFilter _clicksDataFilter;

		public TrackingFilterBag()
		{
			_firstSentDate = Common.GetCurrentMailing().Statistics.Tracking.FirstMessageSentDate;
			// A null filter matches none of SaveFilter's type tests, and UpdateFilter returns at
			// once for a null source, so this call only creates the six default filters.
			SaveFilter(null);
		}

		public void SaveFilter(Filter filter)
		{
			// The type tests run in order and only the first match stores the filter. A filter of
			// any other type is stored nowhere but is still propagated below.
			if (filter is DeliveriesReportFilter)
				_deliveriesReportFilter = (DeliveriesReportFilter)filter;
			else if (filter is OpensReportFilter)
				_opensReportFilter = (OpensReportFilter)filter;
			else if (filter is ClicksReportFilter)
				_clicksReportFilter = (ClicksReportFilter)filter;
			else if (filter is DeliveriesDataFilter)
				_deliveriesDataFilter = (DeliveriesDataFilter)filter;
			else if (filter is OpensDataFilter)
				_opensDataFilter = (OpensDataFilter)filter;
			else if (filter is ClicksDataFilter)
				_clicksDataFilter = (ClicksDataFilter)filter;

			UpdateFilters(filter);
		}

		/// <summary>
		/// Maps a filter kind to its slot; a value outside the six listed cases gives null.
		/// </summary>
		internal Filter GetFilter(TrackingFilterType FilterType)
		{
			switch (FilterType)
			{
				case TrackingFilterType.ClicksData:
					return _clicksDataFilter;
				case TrackingFilterType.ClicksReport:
					return _clicksReportFilter;
				case TrackingFilterType.DeliveriesData:
					return _deliveriesDataFilter;
				case TrackingFilterType.DeliveriesReport:
					return _deliveriesReportFilter;
				case TrackingFilterType.OpensData:
					return _opensDataFilter;
				case TrackingFilterType.OpensReport:
					return _opensReportFilter;
				default:
					return null;
			}
		}

		public DeliveriesReportFilter DeliveriesReportFilter
		{
			get { return _deliveriesReportFilter; }
		}

		public OpensReportFilter OpensReportFilter
		{
			get { return _opensReportFilter; }
		}

		public ClicksReportFilter ClicksReportFilter
		{
			get { return _clicksReportFilter; }
		}

		public DeliveriesDataFilter DeliveriesDataFilter
		{
			get { return _deliveriesDataFilter; }
		}

		public OpensDataFilter OpensDataFilter
		{
			get { return _opensDataFilter; }
		}

		public ClicksDataFilter ClicksDataFilter
		{
			get { return _clicksDataFilter; }
		}

		/// <summary>
		/// Click report and click data filters form one family; every other filter, deliveries and
		/// opens included, counts as a message filter.
		/// </summary>
		private FilterFamily GetFilterFamily(Filter filter)
		{
			if (filter is ClicksReportFilter || filter is ClicksDataFilter)
				return FilterFamily.Clicks;
			return FilterFamily.Messages;
		}

		private void UpdateFilter(Filter filter, Filter srcFlt)
		{
			// There is nothing to copy without a source, and the source's own slot is skipped so a
			// filter is never merged with itself.
			if (srcFlt == null || filter == srcFlt)
				return;

			filter.Sent = srcFlt.Sent;
			filter.Matches.Operator = srcFlt.Matches.Operator;

			// In the same family the target takes the source's Matches value whole, in place of
			// its own columns.
			if (GetFilterFamily(filter) == GetFilterFamily(srcFlt))
			{
				filter.Matches = srcFlt.Matches;
				return;
			}

			// other family: carry over only the columns both families share
			int index = filter.Matches.Count;
			// Walks from the end so RemoveAt does not shift entries still to be visited. Example:
			// a target holding [own, shared, own] loses the shared entry at index 1 and keeps both
			// own entries, then each shared match of the source is appended.
			while (index-- > 0)
			{
				if (filter.Matches[index].ColumnKind == TrackingColumnKind.Shared)
					filter.Matches.RemoveAt(index);
			}
			foreach (ColumnMatch match in srcFlt.Matches)
			{
				if (match.ColumnKind == TrackingColumnKind.Shared)
					filter.Matches.Add(match);
			}
		}

		/// <summary>
		/// Each filter is created on first need and then brought in line with the source; with a
		/// null source only the creation happens.
		/// </summary>
		public void UpdateFilters(Filter filter)
		{
			if (_deliveriesReportFilter == null)
				_deliveriesReportFilter = new DeliveriesReportFilter(_firstSentDate);
			UpdateFilter(_deliveriesReportFilter, filter);

			if (_opensReportFilter == null)
				_opensReportFilter = new OpensReportFilter(_firstSentDate);
			UpdateFilter(_opensReportFilter, filter);

			if (_clicksReportFilter == null)
				_clicksReportFilter = new ClicksReportFilter(_firstSentDate);
			UpdateFilter(_clicksReportFilter, filter);

			if (_deliveriesDataFilter == null)
				_deliveriesDataFilter = new DeliveriesDataFilter(_firstSentDate);
			UpdateFilter(_deliveriesDataFilter, filter);

			if (_opensDataFilter == null)
				_opensDataFilter = new OpensDataFilter(_firstSentDate);
			UpdateFilter(_opensDataFilter, filter);

			if (_clicksDataFilter == null)
				_clicksDataFilter = new ClicksDataFilter(_firstSentDate);
			UpdateFilter(_clicksDataFilter, filter);
		}

		public bool IsEmpty
		{
			get
			{
				// True only when all six filters are empty. The casts bind each call to Filter's
				// IsEmpty rather than to any like-named member declared on the derived type.
				return ((Filter)DeliveriesReportFilter).IsEmpty
					&& ((Filter)OpensReportFilter).IsEmpty
					&& ((Filter)ClicksReportFilter).IsEmpty
					&& ((Filter)DeliveriesDataFilter).IsEmpty
					&& ((Filter)OpensDataFilter).IsEmpty
					&& ((Filter)ClicksDataFilter).IsEmpty;
			}
		}

		private enum FilterFamily
		{
			Messages = 0,
			Clicks = 1,
		}
	}
}
