/*
 * Same as SortFilter, sealed: day range, conditions and order, nothing added.
 */
using System;

namespace welnoRen.Model.Tracking.Filtering
{
	[Serializable]
	public sealed class DeliveriesDataFilter : SortFilter
	{
		public DeliveriesDataFilter(DateTime firstSentDate) : base(firstSentDate)
		{
		}
	}
}
