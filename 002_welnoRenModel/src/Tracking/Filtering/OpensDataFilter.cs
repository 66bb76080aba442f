/*
 * A sealed SortFilter that only passes the first sent date through.
 */
using System;

namespace welnoRen.Model.Tracking.Filtering
{
	[Serializable]
	public sealed class OpensDataFilter : SortFilter
	{
		public OpensDataFilter(DateTime firstSentDate) : base(firstSentDate)
		{
		}
	}
}
