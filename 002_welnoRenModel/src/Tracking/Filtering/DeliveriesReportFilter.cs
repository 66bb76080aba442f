/*
 * A sealed Filter kind; DeliveriesReport takes this type for its filter.
 */
using System;

namespace welnoRen.Model.Tracking.Filtering
{
	[Serializable]
	public sealed class DeliveriesReportFilter : Filter
	{
		public DeliveriesReportFilter(DateTime firstSentDate) : base(firstSentDate)
		{
		}
	}
}
