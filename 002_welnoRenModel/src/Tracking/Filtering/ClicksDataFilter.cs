/*
 * A sealed SortFilter that adds no state; sorting and XML come from its bases.
 */
using System;

namespace welnoRen.Model.Tracking.Filtering
{
	[Serializable]
	public sealed class ClicksDataFilter : SortFilter
	{
		public ClicksDataFilter(DateTime firstSentDate) : base(firstSentDate)
		{
		}
	}
}
