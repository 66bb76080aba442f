using System;

namespace welnoRen.Model.Tracking.Filtering
{
	/// <summary>
	/// A filter for data lists, which can also order the rows: &lt;order&gt;+Column|-Column&lt;/order&gt;.
	/// </summary>
	[Serializable]
	public abstract class SortFilter : Filter
	{
		private SortColumn _sortColumn;

		protected SortFilter(DateTime firstSentDate) : base(firstSentDate)
		{
		}

		/// <summary>
		/// Null for the store's own order.
		/// </summary>
		public SortColumn SortColumn
		{
			get { return _sortColumn; }
			set { _sortColumn = value; }
		}

		internal override string ToXml()
		{
			string xml = base.ToXml();
			if (_sortColumn != null && _sortColumn.Column != null)
				xml += string.Format("<order>{0}{1}</order>", _sortColumn.Order == SortOrder.Descending ? "-" : "+", System.Security.SecurityElement.Escape(_sortColumn.Column.Name));
			return xml;
		}
	}
}
