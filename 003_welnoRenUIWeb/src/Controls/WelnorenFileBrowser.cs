/*
 * A file browser over the current mailing's project directory that routes uploads, downloads,
 * folder creation and deletion through that mailing object. The constructor reads the current
 * mailing and account once and fills in localized strings, CSS classes and icons. It wires uploads
 * only when the account may modify mailings and marks the browser read-only otherwise. After each
 * change the handlers rebuild the child controls so the listing reflects it.
 */
using System;
using System.Collections.Generic;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.IO;

using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using ActivePlus.IO;
using ActivePlus.Web;
using ActivePlus.Web.Controls;

namespace welnoRen.UI.Web.Controls {
	public class WelnorenFileBrowser : ActivePlus.Web.Controls.FileBrowser {
		#region Fields
		/// <summary>
		/// Captured in the constructor and used by every handler and public method for reads and
		/// writes.
		/// </summary>
		protected Mailing _mailing;
		#endregion

		public WelnorenFileBrowser()
			: base() {
			// Setup welnoRen's Mailing
			_mailing = Common.GetCurrentMailing();

			// Setup settings
			MultiSelection = true;
			RootFolder = _mailing.ProjectDirectory;

			// Setup resources
			FileBrowser.ExtensionsUrlsAssociations = Constants.Image.ExtensionsUrls;
			Strings.FileUploadString = Resource.GetString("FileUploadString");
			Strings.HeaderNameString = Resource.GetString("HeaderNameString");
			Strings.HeaderDateString = Resource.GetString("HeaderDateString");
			Strings.HeaderSizeString = Resource.GetString("HeaderSizeString");
			Strings.NoItemInViewString = Resource.GetString("MsgNoItemInView");
			Strings.FileDownloadToolTip = Resource.GetString("FileBrowserDownloadFile");
			Strings.FolderBrowseToolTip = Resource.GetString("FileBrowserExploreFolder");
			Strings.FolderParentBrowseToolTip = Resource.GetString("FileBrowserExploreParentFolder");
			Strings.ConfirmOverwriteString = Resource.GetString("MsgConfirmFileOverwrite");
			Strings.ConfirmWrongFileTypeString = Resource.GetString("MsgConfirmFileType");

			// Setup css classes
			Css.TableCssClass = "fileBrowser";
			Css.HeaderCssClass = "fileBrowserHeader";
			Css.SelectItemCssClass = "selectBrowser";
			Css.ItemCssClass = "fileBrowser";
			Css.FolderNameCssClass = "fileBrowserFolderName";
			Css.FileUploadCssClass = "fileBrowserUpload";

			// Setup design
			Images.SmallDefaultFileUrl = Constants.Image.FileDefaultIcon;
			Images.SmallFolderUrl = Constants.Image.FolderIcon;
			Images.SmallParentFolderUrl = Constants.Image.FolderParentIcon;
			Images.FileUploadUrl = Constants.Image.UploadIcon;

			// Setup events
			bool bEditable = Common.GetCurrentAccount().Security.ModifyMailings;
			if(bEditable) FileUpload += new FileUploadEventHandler(WelnorenFileBrowser_FileUpload);
			FileDownload += new FileDownloadEventHandler(WelnorenFileBrowser_FileDownload);

			// Set access to data
			ReadOnly = !bEditable;
		}// WelnorenFileBrowser()

		#region Methods - Event Handlers
		private void WelnorenFileBrowser_FileUpload(object sender, FileEventArgs e) {
			HttpPostedFile file = ((FileBrowser)sender).PostedFile;
			try {
				// The whole upload is read into memory and written under the name from the event
				// arguments, and the child controls are rebuilt afterwards so the new file shows.
				_mailing.WriteFile(new PublishFile(StreamHelper.GetBytes(file.InputStream), e.FileName));
				file.InputStream.Close();
				file.InputStream.Dispose();
				CreateChildControls();
			}
			catch(Exception ex) {
				// On failure the stream is closed before the error redirect.
				if(file.InputStream != null) file.InputStream.Close();
				Common.RedirectError(ex);
			}
		}

		private void WelnorenFileBrowser_FileDownload(object sender, FileEventArgs e) {
			try { WebUtility.Download(_mailing.ReadFile(e.FileName), Path.GetFileName(e.FileName)); }
			catch(System.Threading.ThreadAbortException) {}
			catch(Exception ex) { Common.RedirectError(ex); }
		}
		#endregion

		#region Methods - Public
		public void CreateFolder(string folderName) {
			string sNewFolder;
			if(folderName != null) {
				// The characters removed from the name are the platform's invalid path characters
				// plus ':'.
				List<char> invalidFileNameChars = new List<char>(System.IO.Path.GetInvalidPathChars());
				if(!invalidFileNameChars.Contains(':')) invalidFileNameChars.Add(':');
				char[] invalidChars = invalidFileNameChars.ToArray();

                // Strip out invalid characters.
				int iInvalidChar = -1;
				// Each pass cuts out the first bad character, and all three branches do the same
				// thing; for example, "a:b" becomes "ab" and ":x" becomes "x".
				while((iInvalidChar = folderName.IndexOfAny(invalidChars)) != -1) {
					if(iInvalidChar == 0) folderName = folderName.Substring(iInvalidChar + 1);
					else if(iInvalidChar == folderName.Length - 1) folderName = folderName.Substring(0, iInvalidChar);
					else folderName = folderName.Substring(0, iInvalidChar) + folderName.Substring(iInvalidChar + 1);
				}// while()
			}// if(folderName != null)
			// A null name, or one made only of invalid characters, creates nothing.
			if(string.IsNullOrEmpty(folderName)) return;
			
            sNewFolder = Path.Combine(CurrentFolder, folderName);
			_mailing.CreateFolder(sNewFolder);
			CreateChildControls();
		}

		public void DeleteSelected() {
			if(ReadOnly) return;
			if(MultiSelection) {
				foreach(string sValue in CheckAll.SelectedValues) {
					// Each selected value is appended to CurrentFolder with '/' to form the path.
					string sFileName = string.Format("{0}/{1}", CurrentFolder, sValue);
					_mailing.DeleteFileOrFolder(sFileName);
				}//foreach()
			}
			else {
				// With single selection, SelectedValue is passed as it is, without the current
				// folder prefix.
				_mailing.DeleteFileOrFolder(SelectedValue);
			}//else()
			// Data is refreshed before the controls are rebuilt, so the rebuild works from the
			// refreshed data.
			RefreshData();
			CreateChildControls();
		}
		#endregion
		
		#region Properties - Public
		public FileInfo SelectedFile {
			get {
				// Returns null when nothing is selected.
				if(SelectedValue != null) return GetFileInfoFromVirtualFileName(SelectedValue);
				else return null;
			}// get
		}// SelectedFile
		#endregion
	}// WelnorenFileBrowser()
}
