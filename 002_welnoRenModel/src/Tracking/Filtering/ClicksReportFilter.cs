/*
 * A sealed Filter with no sort order, adding nothing to its base.
 */
using System;

namespace welnoRen.Model.Tracking.Filtering
{
	[Serializable]
	public sealed class ClicksReportFilter : Filter
	{
		public ClicksReportFilter(DateTime firstSentDate) : base(firstSentDate)
		{
		}
	}
}
