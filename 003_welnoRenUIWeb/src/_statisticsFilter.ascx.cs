/*
 * Edits a tracking filter made of a sent-date range, a list of column/relation/value matches
 * joined by AND or OR, and an optional sort column. The filter is loaded from the project's
 * FilterBag on the first request and carried in ViewState across postbacks. On each postback,
 * FillMatches copies the posted row controls back into Matches, both in Page_Load and again in
 * Page_PreRender. rptMatches_ItemDataBound fills each row from its ColumnMatch and wires the
 * client scripts. Apply writes the operator, dates and sort onto the filter, stores it on
 * ProjectTracking and redirects, while Cancel only redirects. Every edit sets the ihDirty hidden
 * field to "True", and Page_PreRender uses that field to show or hide lblWarning.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.Model.Tracking;
using welnoRen.Model.Tracking.Filtering;
using welnoRen.UI.Web.Controls;

using ActivePlus.Web;
using AjaxControlToolkit;
using TextBox = welnoRen.UI.Web.Controls.TextBox;
using Filter = welnoRen.Model.Tracking.Filtering.Filter;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// Summary description for _statisticsFilter.
	/// </summary>
	public class _statisticsFilter : System.Web.UI.UserControl
	{
		/// <summary>
		/// Per-request cache of the filter; Filter fills it from FilterBag or ViewState on first
		/// read.
		/// </summary>
		private Filter _filter;
		/// <summary>
		/// Picks which filter FilterBag returns on a first request, so it must be set before Filter
		/// is first read.
		/// </summary>
		private TrackingFilterType _filterType;
		private const string ViewstateKey = "Filter";

		#region -- Controls --
		protected UpdatePanel trackingFilter;
		/// <summary>
		/// Holds "True" once anything is edited; Page_PreRender parses it with bool.Parse, so it
		/// must always contain a boolean string.
		/// </summary>
		protected HiddenField ihDirty;
		protected CollapsiblePanelExtender cpe;
		protected Panel Expand;
		protected ImageButton _imgExpandCollapse;
		protected Panel Collapse;
		protected Header Header1;
		protected TextBox txtBegin;
		protected TextBox txtEnd;
		protected welnoRen.UI.Web.Controls.Calendar calBegin;
		protected welnoRen.UI.Web.Controls.Calendar calEnd;
		protected Header Header2;
		protected RadioButton rbOneCond;
		protected RadioButton rbAllCond;
		protected HtmlEncoder HtmlEncoder1;
		protected HtmlEncoder HtmlEncoder2;
		protected Repeater rptMatches;
		protected ActivePlus.Web.Controls.RollOverButton lnkAddFilter;
		protected Container ctnSort;
		protected _trackingFilterSort uxSort;
		protected Label lblWarning;
		protected OkButton btnApply;
		protected ActivePlus.Web.Controls.HtmlWhitespace HtmlWhiteSpace2;
		protected CancelButton btnCancel;
		#endregion
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Runs before the click and change handlers, so they act on the rows as the user left
			// them rather than on the ViewState copy.
			if( IsPostBack )
			{
				FillMatches();
			}
		}

		protected void rptMatches_ItemDataBound( object sender, RepeaterItemEventArgs e )
		{
			RepeaterItem item = e.Item;
			// Header, footer and separator items carry no ColumnMatch, so only data rows are
			// filled.
			if( item.ItemType != ListItemType.Item && item.ItemType != ListItemType.AlternatingItem )
			{
				return;
			}
			ColumnMatch match = (ColumnMatch)item.DataItem;
			TrackingFilterColumnDropDownList ddlColumn = GetColumnDropDown( item );
			DropDownList ddlRelation = GetRelationDropDown( item, ddlColumn.SelectedColumnType );
			TextBox txtValue = (TextBox)item.FindControl( "txtValue" );

			// An empty match keeps the column list's default selection.
			if( !match.IsEmpty )
			{
				string selValue = ddlColumn.GetValue( match );
				// Selects the stored column only when the list offers it; otherwise the default
				// selection stays.
				if( ddlColumn.Items.FindByValue( selValue ) != null )
				{
					ddlColumn.SelectedValue = selValue;
				}
			}
			// Fetched again because the column selection above may have changed the column type,
			// and the type decides which relation list applies.
			ddlRelation = GetRelationDropDown( item, ddlColumn.SelectedColumnType );
			DropDownList ddlStringRelation = GetStringRelationDropDown( item );
			DropDownList ddlOtherRelation = GetOtherRelationDropDown( item );
			TextBox txtCustom = GetCustomTextBox( item );
			if( match.ColumnKind == TrackingColumnKind.Custom )
			{
				txtCustom.Text = match.Column.Name;
			}
			// Both relation lists use the RelationType name as the item value, so the stored
			// relation is preselected in whichever list contains it; the choice then survives a
			// client-side switch between the lists.
			string rel = match.Relation.Type.ToString();
			ListItem selItem = ddlStringRelation.Items.FindByValue( rel );
			if( selItem != null )
			{
				selItem.Selected = true;
			}
			selItem = ddlOtherRelation.Items.FindByValue( rel );
			if( selItem != null )
			{
				selItem.Selected = true;
			}
			txtValue.Text = match.Value;

			// A column change marks the page dirty, swaps the visible relation list and shows or
			// hides the custom-name box on the client.
			Javascript.AppendToAttribute( ddlColumn, "onchange", SaveBar.DirtyFunctionCall );
			Javascript.AppendToAttribute( ddlColumn, "onchange", string.Format( "switchRelations(this, '{0}', '{1}')", ddlStringRelation.ClientID, ddlOtherRelation.ClientID ) );
			Javascript.AppendToAttribute( ddlColumn, "onchange", string.Format( "setCustomVisibility(this, '{0}')", txtCustom.ClientID ) );
			Javascript.AppendToAttribute( ddlStringRelation, "onchange", SaveBar.DirtyFunctionCall );
			Javascript.AppendToAttribute( ddlOtherRelation, "onchange", SaveBar.DirtyFunctionCall );
			// Only the relation list that fits the column type is displayed; the other is hidden
			// with display:none.
			if( ddlColumn.SelectedColumnType == TrackingColumnType.String )
			{
				ddlOtherRelation.Style.Add( HtmlTextWriterStyle.Display, "none" );
			}
			else
			{
				ddlStringRelation.Style.Add( HtmlTextWriterStyle.Display, "none" );
			}
			Javascript.AppendToAttribute( txtCustom, "onchange", SaveBar.DirtyFunctionCall );
			Javascript.AppendToAttribute( txtValue, "onchange", SaveBar.DirtyFunctionCall );
			Javascript.AppendToAttribute( rbAllCond, "onchange", SaveBar.DirtyFunctionCall );
			Javascript.AppendToAttribute( rbOneCond, "onchange", SaveBar.DirtyFunctionCall );
			Javascript.AppendToAttribute( ddlRelation, "onchange", string.Format( "displayValues(this, '{0}');", txtValue.ClientID ) );
			// Relations that take no operand (IsEmpty, IsNull, IsNotEmpty, IsNotNull) hide the
			// value box; visibility:hidden keeps its space in the layout.
			txtValue.Style.Add( HtmlTextWriterStyle.Visibility, match.Relation.Type == RelationType.IsEmpty || match.Relation.Type == RelationType.IsNull || match.Relation.Type == RelationType.IsNotEmpty || match.Relation.Type == RelationType.IsNotNull ? "hidden" : "" );
			// The custom-name box appears only for custom columns.
			txtCustom.Style.Add( HtmlTextWriterStyle.Display, match.ColumnKind == TrackingColumnKind.Custom ? "" : "none" );
		}

		protected void Page_PreRender( object sender, System.EventArgs e )
		{
			// Runs after any handler has rebound the repeater, so the filter saved to ViewState
			// matches the rows being rendered.
			FillMatches();
			ClientScriptManager cs = this.Page.ClientScript;
			// Registered once per control type; the save-bar script is given the dirty-marking
			// call and the warning label's client ID.
			if( !cs.IsClientScriptBlockRegistered( this.GetType(), "SaveBarScript" ) )
			{
				cs.RegisterClientScriptBlock( this.GetType(), "SaveBarScript", 
					Javascript.EmbedInPage( string.Format( SaveBar.SaveBarScriptFmt, SaveBar.DirtyFunctionCall,
					lblWarning.ClientID ) ) );
			}
			if( !cs.IsStartupScriptRegistered( "adjustlayout" ) )
			{
				// Calls adjustLayout on the client every 500 ms.
				cs.RegisterStartupScript( typeof( Code.Constants.Keys ), "adjustlayout", Javascript.EmbedInPage( "window.setInterval(\"adjustLayout()\", 500);" ) );
			}
			lblWarning.Style.Add( HtmlTextWriterStyle.Display, bool.Parse( ihDirty.Value ) ? "inline" : "none" );
		}

		protected void lnkAddFilter_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Appends a blank row; DataBind then rebuilds the repeater from Matches so that
				// the new row appears.
				Matches.Add( new ColumnMatch() );
				SetDirty();
				this.DataBind();
			}
			catch( System.Exception x )
			{
				Common.RedirectError( x );
			}
		}

		protected void lnkDeleteFilter_Click(object sender, System.EventArgs e)
		{
			try
			{
				LinkButton lnk = (LinkButton)sender;
				// The link's parent is the repeater item; its ItemIndex lines up with Matches
				// because FillMatches maps rows to matches by the same index.
				RepeaterItem item = (RepeaterItem)lnk.Parent;
				Matches.RemoveAt( item.ItemIndex );
				SetDirty();
				this.DataBind();
			}
			catch( System.Exception x )
			{
				Common.RedirectError( x );
			}
		}

		protected void btnApply_Click( object sender, EventArgs e )
		{
			// "All conditions" becomes And; otherwise the matches are joined with Or.
			Matches.Operator = rbAllCond.Checked ? OperatorValue.And : OperatorValue.Or;
			this.Filter.Sent.BeginDate = ( (System.Web.UI.WebControls.Calendar)this.calBegin ).SelectedDate;
			this.Filter.Sent.EndDate = ( (System.Web.UI.WebControls.Calendar)this.calEnd ).SelectedDate;
			// Sorting is copied only when the sort container is enabled and the filter is a
			// SortFilter; uxSort.Column is null when no order is chosen and is assigned as it is.
			if( this.ctnSort.EnableContent )
			{
				SortFilter sf = this.Filter as SortFilter;
				if( sf != null )
				{
					sf.SortColumn = this.uxSort.Column;
				}
			}
			// The redirect reloads the page as a plain GET, so the next request reads the stored
			// filter instead of this ViewState copy.
			ProjectTracking.Filter = this.Filter;
			Response.Redirect( Request.RawUrl );
		}

		protected void btnCancel_Click( object sender, EventArgs e )
		{
			// The redirect is not a postback, so Filter is read again from FilterBag and the
			// ViewState edits are dropped.
			Response.Redirect( Request.RawUrl );
		}

		protected void calBegin_SelectionChanged(object sender, System.EventArgs e)
		{
			ProcessCalendarSelection( sender, true );
		}

		protected void calEnd_SelectionChanged(object sender, System.EventArgs e)
		{
			ProcessCalendarSelection( sender, false );
		}

		protected void txtBegin_TextChanged(object sender, System.EventArgs e)
		{
			ProcessTextSelection( sender, true );
		}

		protected void txtEnd_TextChanged(object sender, System.EventArgs e)
		{
			ProcessTextSelection( sender, false );
		}

		protected ColumnMatchCollection Matches
		{
			get
			{
				// An empty filter is padded with three blank matches in the filter itself. For
				// example, a new filter with 0 matches returns a collection of 3.
				if( Filter.Matches.Count == 0 )
				{
					for( int i = 0; i < 3; i++ )
					{
						Filter.Matches.Add( new ColumnMatch() );
					}
				}
				return Filter.Matches;
			}
		}

		private static ProjectTracking ProjectTracking
		{
			get { return ProjectItemManager.Current.Tracking; }
		}

		public DateRange Range
		{
			get { return Filter.Sent; }
		}
		
		public DateTime BeginDate
		{
			get
			{
				// DateTime.MinValue means the begin date is unset; it is replaced by the first
				// sent date and written back into the filter.
				if( Filter.Sent.BeginDate == DateTime.MinValue )
				{
					Filter.Sent.BeginDate = MinVisibleDate;
				}
				return Filter.Sent.BeginDate.Date;
			}
		}

		public DateTime MinVisibleDate
		{
			get { return Common.GetCurrentMailing().Statistics.Tracking.FirstMessageSentDate.Date; }
		}

		public DateTime EndDate
		{
			get { return Filter.Sent.EndDate.Date; }
		}

		public string CalendarString
		{
			// Formats the range as "begin - end", using the defaulted begin date from BeginDate.
			get { return string.Format( "{0} - {1}", ActivePlus.Text.Dates.ToDateString( BeginDate ), ActivePlus.Text.Dates.ToDateString( EndDate ) ); }
		}

		public TrackingFilterType FilterType
		{
			get { return _filterType; }
			set { _filterType = value; }
		}

		public Filter Filter
		{
			get
			{
				// On a GET the filter comes from FilterBag for FilterType and is stored in
				// ViewState; on a postback it is restored from ViewState.
				if( _filter == null )
				{
					if( !IsPostBack )
					{
						ViewState[ViewstateKey] = _filter = ProjectTracking.FilterBag.GetFilter( FilterType );
					}
					else
					{
						_filter = (Filter)this.ViewState[ViewstateKey];
					}
				}
				return _filter;
			}
		}

		/// <summary>
		/// Builds a new collection on each read: the relation's Text is shown, and the RelationType
		/// name is the value that FillMatches parses back.
		/// </summary>
		protected static ListItemCollection StringRelationItems
		{
			get
			{
				ListItemCollection coll = new ListItemCollection();
				foreach( Relation r in ColumnMatchCollection.StringRelations )
				{
					coll.Add( new ListItem( r.Text, r.Type.ToString() ) );
				}
				return coll;
			}
		}

		protected static ListItemCollection AllRelationItems
		{
			get
			{
				ListItemCollection coll = new ListItemCollection();
				foreach( Relation r in ColumnMatchCollection.AllRelations )
				{
					coll.Add( new ListItem( r.Text, r.Type.ToString() ) );
				}
				return coll;
			}
		}

		/// <summary>
		/// Rebuilds Matches[i] from row i. A custom column takes the typed name with the list
		/// caption, and the relation is parsed case-insensitively from the list that fits the
		/// column type. This relies on Matches holding at least as many entries as the repeater has
		/// rows.
		/// </summary>
		private void FillMatches()
		{
			for( int i = 0; i < rptMatches.Items.Count; i++ )
			{
				RepeaterItem item = rptMatches.Items[i];
				TrackingFilterColumnDropDownList ddlColumn = GetColumnDropDown( item );
				DropDownList ddlRelation = GetRelationDropDown( item, ddlColumn.SelectedColumnType );
				TextBox txtValue = ( TextBox )item.FindControl( "txtValue" );
				TextBox txtCustom = ( TextBox )item.FindControl( "txtCustom" );
				TrackingColumn col;
				if( ddlColumn.SelectedColumnKind == TrackingColumnKind.Custom )
				{
					col = new TrackingColumn( txtCustom.Text, ddlColumn.SelectedColumnCaption );
				}
				else
				{
					col = new TrackingColumn( ddlColumn.SelectedColumnName, ddlColumn.SelectedColumnCaption );
				}
				Matches[i] = new ColumnMatch( col, (RelationType)Enum.Parse( typeof( RelationType ), ddlRelation.SelectedValue, true ), ddlColumn.SelectedColumnKind, ddlColumn.SelectedColumnType, txtValue.Text );
			}
		}

		private void ProcessCalendarSelection( object sender, bool begin )
		{
			try
			{
				DateTime dt = ( ( System.Web.UI.WebControls.Calendar )sender ).SelectedDate;
				ProcessDate( dt, begin );
			}
			catch( Exception x )
			{
				Common.RedirectError( x );
			}
		}

		private void ProcessTextSelection( object sender, bool begin )
		{
			try
			{
				DateTime dt;
				// Text that cannot be parsed falls back to the matching calendar's current
				// selection.
				if( !DateTime.TryParse( ((TextBox)sender).Text, out dt ) )
				{
					dt = begin ? ( (System.Web.UI.WebControls.Calendar)this.calBegin ).SelectedDate : ( (System.Web.UI.WebControls.Calendar)this.calEnd ).SelectedDate;
				}
				ProcessDate( dt, begin );
			}
			catch( Exception x )
			{
				Common.RedirectError( x );
			}
		}

		/// <summary>
		/// Sets one end of the range, then validates the range, marks the page dirty and rebinds so
		/// both date editors show the result.
		/// </summary>
		private void ProcessDate( DateTime dt, bool begin )
		{
			if( begin )
			{
				this.Filter.Sent.BeginDate = dt;
			}
			else
			{
				this.Filter.Sent.EndDate = dt;
			}
			this.Filter.Sent.Validate();
			SetDirty();
			this.DataBind();
		}

		private void SetDirty()
		{
			// bool.TrueString is "True", which the bool.Parse in Page_PreRender accepts.
			this.ihDirty.Value = bool.TrueString;
		}

		private static TrackingFilterColumnDropDownList GetColumnDropDown( Control item )
		{
			return (TrackingFilterColumnDropDownList)item.FindControl( "ddlColumn" );
		}

		private static TextBox GetCustomTextBox( Control item )
		{
			return (TextBox)item.FindControl( "txtCustom" );
		}

		/// <summary>
		/// String columns use the string relation list, and every other column type uses the other
		/// relation list.
		/// </summary>
		private static DropDownList GetRelationDropDown( Control item, TrackingColumnType type )
		{
			return type == TrackingColumnType.String ? GetStringRelationDropDown( item ) : GetOtherRelationDropDown( item );
		}

		private static DropDownList GetStringRelationDropDown( Control item )
		{
			return (DropDownList)item.FindControl( "ddlStringRelation" );
		}
		
		private static DropDownList GetOtherRelationDropDown( Control item )
		{
			return (DropDownList)item.FindControl( "ddlOtherRelation" );
		}
	}
}
