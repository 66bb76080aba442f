using System;
using System.Text;
using welnoRen.UI.Web;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using System.Web.UI.WebControls;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// Page that creates a sub-folder inside the current project folder.
	/// </summary>
	public class foldernew : ProjectPageBase
	{
		#region fields
		protected TextBox _txtFolder;
		protected SaveBar _sb;
		protected welnoRen.Model.Folder _oFolder;
		#endregion

		protected void Page_Init(object sender, EventArgs e)
		{
			_sb.SaveButton.Click += new EventHandler(SaveButton_Click);
		}
		
		protected void Page_Load(object sender, EventArgs e)
		{
			// The folder is reloaded on every request, so the duplicate-name checks below see
			// sub-folders added since the page was first shown.
			try
			{
				// use always a fresh version of the folder
				_oFolder = Mailing.FolderFactory.GetFolderById(this.ProjectFolder.Folder.ID);

			}
			catch(System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			_txtFolder.Focus();
			
			// register controls to monitor their changes
			_sb.RegisterControl(_txtFolder);

			// add saving client-side code
			_sb.SaveButton.Attributes.Add("onclick", Common.SetJavascriptAlert(_txtFolder, Resource.GetString("MsgEnterFolderName"), "\\w", true));
			_sb.CancelButton.Attributes.Add("href", "javascript:history.back();");
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				string sFolder = _txtFolder.Text;
				// Empty text creates nothing and the page stays put. The client-side check on the
				// save button also requires at least one word character.
				if (!string.IsNullOrEmpty(sFolder))
				{
					_oFolder.CreateFolder(sFolder);
					// Response.Redirect ends the request with ThreadAbortException. The catch
					// below passes it on, so it is not reported as an error.
					Response.Redirect(this.ProjectFolder.BuildUrl(null, "expand", this.ProjectFolder.ID));
				}
			}
			catch(System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		#region Accessors
		/// <summary>
		/// Returns the localized default name, or that name plus " (n)" with the lowest free n from
		/// 1. For example, if the name and "(1)" both exist, it returns the name with " (2)". The
		/// loop ends only when a free name is found.
		/// </summary>
		protected string GetDefaultFolderName()
		{
			string name = Resource.GetString("QueuesCreateFolderName");
			string nameFormat = name + " ({0})";
			if (!FolderExists(name))
			{
				// it doesn't exists the default folder
				return name;
			}
			else
			{
				int i = 1;
				do
				{
					name = string.Format(nameFormat, i);
					if (!FolderExists(name))
					{
						return name;
					}
					i++;
				}
				while (true);
			}
		}

		/// <summary>
		/// Returns true if exist a folder with the given name on the current folder.
		/// </summary>
		/// <param name="folderName">Folder name</param>
		/// <returns>True if exist a folder with the given name on the current folder.</returns>
		private bool FolderExists(string folderName)
		{
			foreach (welnoRen.Model.Folder folder in _oFolder.Folders)
			{
				// The comparison ignores case, so "Reports" and "reports" count as the same
				// folder.
				if (string.Compare(folder.Name, folderName, true)==0)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

	}
}
