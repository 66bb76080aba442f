namespace welnoRen.UI.Web
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using welnoRen.Model;
	using System.Web.UI.HtmlControls;
	using welnoRen.UI.Web.Controls;

	/// <summary>
	/// Summary description for part.
	/// </summary>
	public class part : ProjectPageBase
	{
		protected PreviewNavBar _oPvwNavBar;

		/// <summary>
		/// Page initialization.
		/// </summary>
		/// <param name="sender">The sender control.</param>
		/// <param name="e">The event data.</param>
		protected void Page_Init( object sender, EventArgs e )
		{
			try
			{
				// Both checks redirect to the preview: the selected type must be "part" (ignoring
				// case), and the selected item must be exactly a ProjectPart.
				if ( string.Compare( ProjectItemManager.SelectedType, "part", true ) != 0 )
				{
					Response.Redirect( this.ProjectPreview.BuildUrl( null ) );
				}
				// Comparing GetType() exactly excludes subclasses of ProjectPart, so FrameUrl's
				// cast is never reached with another item type.
				if ( ProjectItemManager.Current.Selected.GetType() != typeof( ProjectPart ) )
				{
					Response.Redirect( this.ProjectPreview.BuildUrl( null ) );
				}
			}
			catch ( System.Threading.ThreadAbortException )
			{
			}
			catch ( Exception f )
			{
				Common.RedirectError( f );
			}
		}


		/// <summary>
		/// Gives the focus to the pager text box.
		/// </summary>
		/// <param name="sender">The sender control.</param>
		/// <param name="e">The event data.</param>
		private void Page_PreRender( object sender, EventArgs e )
		{
			_oPvwNavBar.Pager.PageTextBox.Focus() ;
		}


		/// <summary>
		/// Binds the data again on post back.
		/// </summary>
		/// <param name="sender">The sender control.</param>
		/// <param name="e">The event data.</param>
		private void Page_Load( object sender, EventArgs e )
		{
			if ( IsPostBack )
			{
				DataBind();
			}
		}

		/// <summary>
		/// Gets the frame Url.
		/// </summary>
		/// <value>The Url of the page showing the Html of the selected part.</value>
		protected string FrameUrl
		{
			get
			{
				ProjectPart	part	= (ProjectPart) ProjectItemManager.Current.Selected;

				// The part name is passed in the query string, where previewhtml reads "partname".
				return ProjectItemManager.BuildUrl( null, "previewhtml.aspx", "partname", part.Name );
			}
		}

	}
}
