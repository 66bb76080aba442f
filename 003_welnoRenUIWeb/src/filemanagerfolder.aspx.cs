/*
 * Lets the user name a new folder in the file manager. Save creates the folder typed in the text
 * box under the remembered current folder, and Cancel returns to filemanager.aspx with no change;
 * both keep the browser state. DefaultFolderName exposes the name that filemanager.aspx proposes.
 */
using System;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;

namespace welnoRen.UI.Web
{
	public class filemanagerfolder : FileManagerBase
	{
		protected System.Web.UI.WebControls.TextBox _txtFolder;
		protected welnoRen.UI.Web.Controls.SaveBar _sb;

		#region Events

		protected void Page_Init(object sender, EventArgs e)
		{
			_sb.SaveButton.Click += SaveButton_Click;
			_sb.CancelButton.Click += CancelButton_Click;
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			_txtFolder.Focus();
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				string folder = _txtFolder.Text;

				// A fresh browser pointed at the remembered folder creates the folder. Errors go
				// to the error redirect that keeps browser state, while the redirect's
				// ThreadAbortException is ignored.
				WelnorenFileBrowser efb = new WelnorenFileBrowser {CurrentFolder = CurrentFolder};

				efb.CreateFolder(folder);

				KeepBrowserAndRedirect("filemanager.aspx");
			}
			catch (System.Threading.ThreadAbortException) {}
			catch (Exception ex)
			{
				KeepBrowserAndRedirectError(ex);
			}
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			KeepBrowserAndRedirect("filemanager.aspx");
		}

		#endregion

		protected string DefaultFolderName
		{
			get { return Request.QueryString["folder"]; }
		}
	}
}
