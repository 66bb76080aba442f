namespace welnoRen.UI.Web
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using ActivePlus.Web.Controls;
	using welnoRen.UI.Web.Controls;

	/// <summary>
	/// Summary description for preview.
	/// </summary>
	public class preview : ProjectPageBase
	{
		protected PreviewNavBar		_oPvwNavBar;
		protected PlaceHolder		_plhPreview;

		/// <summary>
		/// Init page.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event.</param>
		protected void Page_Init( object sender, EventArgs e )
		{
			// The preview control is added dynamically. Creating it during init on every request
			// lets it take part in view state and postback handling.
			CreateControls();
		}


		/// <summary>
		/// Manages the Load event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected void Page_Load( object sender, EventArgs e )
		{
			if( IsPostBack )
			{
				DataBind();
			}
		}

		/// <summary>
		/// Manages the Pre-rendering.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected void Page_PreRender( object sender, EventArgs e )
		{
			_oPvwNavBar.Pager.PageTextBox.Focus();
		}

		/// <summary>
		/// Creates the preview control, or an error table when the preview failed.
		/// </summary>
		protected void CreateControls()
		{
			ProjectPreview	oPrevw	= (ProjectPreview) ProjectItemManager.Current.Root.FindItem(typeof(ProjectPreview));

			Control		c;

			// When the preview failed, a two-row error table is built instead. The header spans
			// both columns, and the second row holds an indent cell and the message cell at full
			// width.
			if ( ! oPrevw.Error )
			{
				c		= LoadControl( "_preview.ascx" );
			}
			else
			{
				Table		table			= new Table();
				table.Width					= Unit.Percentage( 99 );

				TableRow	row				= new TableRow();
				table.Rows.Add( row );

				Header		h				= new Header();
				h.HelpID					= "error.general";
				h.Icon						= Constants.Image.ErrorIcon;
				h.Resource					= "Error";

				TableCell	cell			= new TableCell();
				cell.ColumnSpan				= 2;
				cell.Controls.Add( h );
				row.Cells.Add( cell );

				row							= new TableRow();
				table.Rows.Add( row );

				cell						= new TableCell();
				HtmlDiv		div				= new HtmlDiv();
				div.Attributes[ "class" ]	= "indent1";
				cell.Controls.Add( div );
				row.Cells.Add( cell );

				cell						= new TableCell();
				cell.Text					= oPrevw.ErrorMessage;
				cell.Width					= Unit.Percentage( 100 );
				cell.CssClass				= "Error";
				row.Cells.Add( cell );

				c = table;
			}

			_plhPreview.Controls.Add( c );
		}
	}
}
