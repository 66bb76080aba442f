/*
 * A sealed Filter kind; OpensReport's constructor takes this type as its filter.
 */
using System;

namespace welnoRen.Model.Tracking.Filtering
{
	[Serializable]
	public sealed class OpensReportFilter : Filter
	{
		public OpensReportFilter(DateTime firstSentDate) : base(firstSentDate)
		{
		}
	}
}
