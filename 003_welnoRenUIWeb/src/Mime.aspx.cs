/*
 * Shows the raw MIME source of one message in the current folder and offers it as a download.
 * Page_Load fetches the message bytes by the "msg" query ID on every request, so the buffer is
 * filled before the download click handler or GetMime runs. GetMime turns the bytes into encoded
 * text for display, and the download sends the same bytes unchanged as a text/plain attachment.
 */
#region Using directives

using System;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using welnoRen.Common.DateTimeExtentions;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.Model.Collections;

#endregion

namespace welnoRen.UI.Web
{
	public class Mime : ProjectPageBase
	{
		#region Desinger generated Fields

		protected DownloadButton _btnDownload;

		protected PreviousButton _btnBack;
		
		#endregion

		#region Private Fields
		
		private byte[] buffer;
		
		#endregion

		#region Events
		
		protected void Page_Load(object sender, EventArgs e)
		{
			// get mime message
			buffer = ProjectFolder.Folder.GetMessage(long.Parse(Request.QueryString["msg"])).GetBuffer();
		}

		protected void _btnDownload_Click(object sender, EventArgs e)
		{
			try
			{
				// Clears any page output already buffered, so the file holds only the message
				// bytes.
				Response.Clear();
				Response.AddHeader("Content-Type", "text/plain"); 
				Response.AddHeader("Content-Disposition", "attachment;filename=\"mime.txt\"");
				Response.BinaryWrite(buffer);
				// Nothing of the page follows the message, even where End does not stop it.
				Response.Flush();
				Response.SuppressContent = true;
				Response.End();
			}
			catch(ThreadAbortException)
			{
				throw;
			}
			catch(Exception xcpt)
			{
				Common.RedirectError(xcpt);
			}
		}

		#endregion

		#region Methods
		
		public override void DataBind()
		{
			base.DataBind();
			_btnBack.Attributes.Add("href", "javascript:history.back();");
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
			_btnDownload.Focus();
		}

		protected string GetMime()
		{
			// Decodes as ASCII, so any byte above 127 shows as '?', and then passes the text
			// through HtmlEncoder.Enc for display.
			return ActivePlus.Web.Controls.HtmlEncoder.Enc(System.Text.Encoding.ASCII.GetString(buffer), false, true);
		}

		#endregion
	}
}
