/*
 * Streams the raw bytes of the cached message preview, or of one named part of it, as an HTTP
 * download. Query string values pick the part, content type, file name and disposition; missing
 * ones fall back to the whole message, the part's own type, and "attachment".
 */
namespace welnoRen.UI.Web
{
	using System;
	using System.Resources;
	using System.Web.UI;
	using welnoRen.Model;
	using welnoRen.UI.Web.Controls;

	/// <summary>
	/// Summary description for previewdata.
	/// </summary>
	public class previewdata : ProjectPageBase
	{
		private void Page_Init( object sender, EventArgs e )
		{
			string		partName		= Request.QueryString[ "partname" ];
			string		contentType		= Request.QueryString[ "ctype" ];
			string		fileName		= Request.QueryString[ "filename" ];
			string		disposition		= Request.QueryString[ "cdispo" ];

			MessagePreview	oMsgInfo		= ProjectPreview.GetCache( false ).Message;

			object		data;

			if ( partName == null )
			{
				data				= oMsgInfo.GetData();

				if ( contentType == null )
				{
					// With no part named the whole message is sent, so its default type is
					// message/rfc822.
					contentType			= "message/rfc822";
				}
			}
			else
			{
				MessagePreviewPart	oPart		= oMsgInfo.FindPart( partName );
				data						= oPart.GetData();

				if ( contentType == null )
				{
					contentType					= oPart.Type;
				}
			}

			if ( disposition == null )
			{
				disposition			= "attachment";
			}

			if ( fileName != null )
			{
				fileName			= ActivePlus.Web.WebUtility.GetDownloadFileName( fileName );

				// The name returned by GetDownloadFileName goes into both headers, e.g. text/plain
				// and a.txt give text/plain;name="a.txt" and attachment;filename=a.txt.
				contentType			= string.Format( "{0};name=\"{1}\"", contentType, fileName );
				disposition			= string.Format( "{0};filename={1}", disposition, fileName );
			}

			// Clearing drops any output buffered so far, so only these headers and the data bytes
			// are sent.
			Response.Clear();
			Response.AddHeader( "Content-Type", contentType );

			if ( disposition != null )
			{
				Response.AddHeader( "Content-Disposition", disposition );
			}

			Response.BinaryWrite( (byte[]) data );
		}


		#region Properties

		/// <summary>
		/// Gets a value indicating whether this <see cref="previewdata"/> should
		/// use theming.
		/// </summary>
		/// <value><see langword="true"/> if this instance use theming; otherwise, <see langword="false"/>.</value>
		public override bool EnableTheming
		{
			get
			{
				// Returning false turns theming off for this page, whose response is raw bytes.
				return false;
			}
		}
		#endregion
	}
}
