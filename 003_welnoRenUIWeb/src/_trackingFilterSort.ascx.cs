/*
 * Lets the user choose a column and an ascending or descending order for sorting tracking results.
 * Column returns null when no order is selected. Otherwise it builds a SortColumn from the
 * selected column name and the order, which is parsed back from the list value.
 * TrackingSortOrderItems supplies the order list, using the SortOrder names as item values so that
 * Enum.Parse can read them back.
 */
using System;
using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.Model.Data;
using welnoRen.Model.Tracking;
using welnoRen.Resources;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// Summary description for _trackingFilterSort.
	/// </summary>
	public class _trackingFilterSort : System.Web.UI.UserControl
	{
		#region -- Controls --
		protected welnoRen.UI.Web.Controls.Header Header3;
		protected welnoRen.UI.Web.Controls.TrackingFilterColumnDropDownList ddlSortedColumn;
		protected DropDownList ddlSortOrder;
		#endregion

		#region -- public properties --
		public SortColumn Column
		{
			get
			{
				if( ddlSortOrder.SelectedValue.Length == 0 )
				{
					return null;// no sort order selected
				}
				else
				{
					return new SortColumn( new Column( ddlSortedColumn.SelectedColumnName ), ( SortOrder )( Enum.Parse( typeof( SortOrder ), ddlSortOrder.SelectedValue ) ) );
				}
			}
		}
		#endregion
		#region -- static properties --
		#region -- SortOrderItems
		protected static ListItemCollection TrackingSortOrderItems
		{
			get
			{
				// A new collection is created on each read; the captions come from resources.
				return new ListItemCollection {
						new ListItem( Resource.GetString( "TrackingFilterSortAscending" ), SortOrder.Ascending.ToString() ),
						new ListItem( Resource.GetString( "TrackingFilterSortDescending" ), SortOrder.Descending.ToString() ) 
						};
			}
		}
		#endregion
		#endregion
	}
}
