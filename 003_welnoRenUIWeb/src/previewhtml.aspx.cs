namespace welnoRen.UI.Web
{
	using System;
	using System.Resources;
	using System.Web.UI;
	using welnoRen.Model;
	using welnoRen.UI.Web.Controls;

	/// <summary>
	/// Summary description for previewhtml.
	/// </summary>
	public class previewhtml : ProjectPageBase
	{
		protected void Page_Init( object sender, EventArgs e )
		{
			// The HTML is written only on the first request.
			if ( IsPostBack )
			{
				return;
			}

			try
			{
				string		partName		= Request.QueryString[ "partname" ];
				MessagePreview	oMsgInfo		= ProjectPreview.GetCache( false ).Message;

				byte[]		bHtml;

				if ( partName == null )
				{
					bHtml				= oMsgInfo.GetHtml();
				}
				else
				{
					MessagePreviewPart	oPart		= oMsgInfo.FindPart( partName );
					bHtml					= oPart.GetHtml();
				}

				Response.Clear();
				Response.AddHeader( "Content-Type", "text/html" );
				// The raw HTML bytes are the whole response. Theming is turned off below so that
				// nothing is added around them.
				Response.BinaryWrite( bHtml );
			}
			catch ( System.Threading.ThreadAbortException )
			{
			}
			catch ( Exception f )
			{
				Common.RedirectError( f );
			}
		}

		#region Properties

		/// <summary>
		/// Gets a value indicating whether this <see cref="previewhtml"/> should
		/// use theming.
		/// </summary>
		/// <value><see langword="true"/> if this instance use theming; otherwise, <see langword="false"/>.</value>
		public override bool EnableTheming
		{
			get
			{
				return false;
			}
		}
		#endregion
	}
}
