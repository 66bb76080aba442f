/*
 * Runs the mailing file manager page. It keeps the file browser on the folder the base page
 * remembers, builds the create-folder and delete toolbar items with their client-side checks, and
 * handles clicks on them. Create-folder moves on to filemanagerfolder.aspx with a suggested name
 * that is not yet taken in the browser's current directory.
 */
using System;
using System.IO;
using ActivePlus.Text;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web 
{
	public class filemanager : FileManagerBase 
	{
		protected welnoRen.UI.Web.Controls.WebPart _wpManagement;
		protected welnoRen.UI.Web.Controls.WelnorenFileBrowser _fb;

		protected const string Delete = "delete";
		protected const string CreateFolder = "createfolder";

		#region Events

		protected void Page_Load(object sender, EventArgs e)
		{
			// This is set before any binding, so the browser lists the remembered folder.
			if (CurrentFolder != null)
				_fb.CurrentFolder = CurrentFolder;

			if (IsPostBack)
				DataBind();
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			// With multi-selection, delete first alerts when no checkbox is ticked and then asks
			// for confirmation; otherwise it only confirms. Escape("'") keeps the message from
			// breaking the single-quoted JavaScript string.
			WebPartItem deleteItem = _wpManagement.Items[Delete];

			if (_fb.MultiSelection)
			{
				deleteItem.ClientEvent = string.Format(
					"if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} " +
					"else if({2}) {{{3}}}",
					_fb.CheckAll.ClientID,
					Resource.GetString("MsgNoFilesSelected").Escape("'"),
					Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmDeleteFiles"), false),
					_wpManagement.GetDefaultClientEvent(deleteItem));
			}
			else
			{
				deleteItem.ClientEvent = string.Format(
					"if ({0}) {{{1}}}",
					Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmDeleteFiles"), false),
					_wpManagement.GetDefaultClientEvent(deleteItem));
			}

			_fb.Focus();
		}

		protected void _wpManagement_Click(object sender, WebPartClickEventArgs e)
		{
			try
			{
				// The redirect ends the request with a ThreadAbortException, which the first catch
				// swallows so it is not reported as an error.
				switch (e.ClickedItem)
				{
					case Delete:
						_fb.DeleteSelected();
						ProjectPreview.Refresh();
						break;
					case CreateFolder:
						KeepBrowserAndRedirect("filemanagerfolder.aspx", "folder", GetDefaultFolderName());
						break;
				}
			}
			catch (System.Threading.ThreadAbortException) {}
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		protected void _fb_FolderChange(object sender, FolderEventArgs e)
		{
			CurrentFolder = e.FolderName;
		}
		#endregion

		protected WebPartItemCollection WebPartItems
		{
			get
			{
				// Both items share one state: they are enabled only when the browser is writable
				// and the user may modify mailings.
				bool state = !_fb.ReadOnly && Security.ModifyMailings;

                var items = new WebPartItemCollection
                {
                    new WebPartRedirectItem(CreateFolder, Resource.GetString("FileManagerCreateFolder"),
                                            Resource.GetString("FileManagerCreateFolderTitle"),
                                            Image.CreateFolderIcon, Image.CreateFolderDisabledIcon, state),
                    new WebPartItem(Delete, Resource.GetString("Delete"),
                                    Resource.GetString("DeleteFilesManagementTitle"),
                                    Image.DeleteIcon, Image.DeleteDisabledIcon, state)
                };

                return items;
			}
		}

		/// <summary>
		/// Finds the first unused name: the resource name itself, then the name followed by " (1)",
		/// " (2)" and so on. If the name and "name (1)" both exist, "name (2)" is returned. The
		/// loop ends only when a free name is found.
		/// </summary>
		private string GetDefaultFolderName()
		{
			string defaultName = Resource.GetString("FileManagerCreateFolderName");
			string pattern = defaultName + " ({0})";

			if (!FolderExists(defaultName))
				return defaultName;

			int count = 1;

			while (true)
			{
				defaultName = string.Format(pattern, count);
				if (!FolderExists(defaultName)) return defaultName;
				count++;
			}
		}

		private bool FolderExists(string folderName)
		{
			return new DirectoryInfo(Path.Combine(_fb.CurrentDir.FullName, folderName)).Exists;
		}
	}
}
