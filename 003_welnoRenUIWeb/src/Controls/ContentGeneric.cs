/*
 * Renders a two-column table describing one Content item of the current mailing: a download link
 * showing the file name, the virtual folder for file contents, the file size and the content type.
 * Rows are built only when DataBind is called, and the Content itself is kept in view state
 * between requests. Clicking the link reads the file's bytes, sends them as a download and reloads
 * the page; any other error goes to the error page.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using welnoRen.Model;
using welnoRen.Model.Contents;
using welnoRen.Resources;
using Content = welnoRen.Model.Contents.Content;

namespace welnoRen.UI.Web.Controls
{
    public class ContentGeneric : Table
    {
        #region Constructor

        public ContentGeneric()
		{
			
		}
        #endregion

        #region Public methods
        public override void DataBind()
		{
			CreateControls();
		}

        #endregion

		#region Public properties

        public Content Content
        {
            get
            {
                object oValue = ViewState["Content"];
                if(oValue != null)
                    return (Content)oValue;
                return null;
            }
            set
            {
                ViewState["Content"] = value;
            }
        }
        /// <summary>
        /// Resolved against the current mailing on every access, so each read asks Content again;
        /// Content must be set before the table is bound.
        /// </summary>
        private FileInfo ContentFile
        {
            get { return Content.GetFileInfo(Common.GetCurrentMailing()); }
        }
		#endregion

		#region Events

		private void oHplFile_Click(object sender, EventArgs e)
		{
			try
			{
				if (!ContentFile.Exists)
					throw new ApplicationException(string.Format(Resource.GetString("ErrContentNotFoundFmt"), ContentFile));
				Mailing oMailing = Common.GetCurrentMailing();
				byte[] content;
				// UNC file contents are read straight from disk, and everything else goes through
				// the mailing's ReadFile.
				if (Content is FileContent && ((FileContent) Content).IsUnc)
				{
					using (FileStream uncFile = new FileStream(ContentFile.FullName, FileMode.Open, FileAccess.Read))
					{
						int uncLength = (int) uncFile.Length;
						content = new byte[uncLength];
						int uncRead = 0;
						// Read may return fewer bytes than requested, so the loop continues until
						// the whole length is read or a read returns nothing, which stops early if
						// the file shrank.
						while (uncRead < uncLength)
						{
							int uncCount = uncFile.Read(content, uncRead, uncLength - uncRead);
							if (uncCount <= 0)
								break;
							uncRead += uncCount;
						}
						uncFile.Close();
					}
				}
				else
				{
					content = oMailing.ReadFile(ContentFile.FullName);
				}
				// A ThreadAbortException from ending the response, here or in ReloadPage, is
				// caught and ignored below, so only other failures reach RedirectError.
				ActivePlus.Web.WebUtility.Download(content, ContentFile.Name);
				Common.ReloadPage();
			}
			catch (System.Threading.ThreadAbortException)
			{
				// nothing
			}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}
		#endregion

		#region Private methods
		private void CreateControls()
		{
            this.CssClass = "genericContent";

			TableRow oRow = new TableRow();
			TableHeaderCell oHeaderSource = new TableHeaderCell();
			oHeaderSource.Text = Resource.GetString("ContentGenericSourceLbl");
			TableCell oCellSource = new TableCell();
			LinkButton oHplFile = new LinkButton();
			oHplFile.ToolTip = Resource.GetString("ContentDownloadTitle");
			// A fixed ID lets the posted click be matched to this button when the table is rebuilt
			// on the next request.
			oHplFile.ID = "hplFile";
			oHplFile.Text = ContentFile.Name;
            oHplFile.Click += new EventHandler(oHplFile_Click);
			oCellSource.Controls.Add(oHplFile);
			oRow.Cells.Add(oHeaderSource);
			oRow.Cells.Add(oCellSource);
			Rows.Add(oRow);
			// Folder
            if (Content is FileContent)
            {
                string sFolder = Content.GetVirtualDirectoryName(Common.GetCurrentMailing());
                // The folder row appears only for file contents with a non-empty virtual directory
                // name.
                if (sFolder.Length > 0)
                {
                    TableRow oVirtualRow = new TableRow();
                    TableHeaderCell oHeaderFolder = new TableHeaderCell();
                    oHeaderFolder.Text = Resource.GetString("ContentGenericFolderLbl");
                    TableCell oCellFolder = new TableCell();
                    oCellFolder.Text = sFolder;
                    oVirtualRow.Cells.Add(oHeaderFolder);
                    oVirtualRow.Cells.Add(oCellFolder);
                    Rows.Add(oVirtualRow);
                }
            }
			// File size
			TableRow oSizeRow = new TableRow();
			TableHeaderCell oHeaderSize = new TableHeaderCell();
			oHeaderSize.Text = Resource.GetString("ContentGenericFileSizeLbl");
			TableCell oCellSize = new TableCell();
			oCellSize.Text = ActivePlus.Text.ByteUnit.ToString(ContentFile.Length);
			oSizeRow.Cells.Add(oHeaderSize);
			oSizeRow.Cells.Add(oCellSize);
			Rows.Add(oSizeRow);
			// Type
			TableRow oTypeRow = new TableRow();
			TableHeaderCell oHeaderType = new TableHeaderCell();
			oHeaderType.Text = Resource.GetString("ContentGenericContentTypeLbl");
			TableCell oCellType = new TableCell();
			oCellType.Text = Content.ContentType;
			oTypeRow.Cells.Add(oHeaderType);
			oTypeRow.Cells.Add(oCellType);
			Rows.Add(oTypeRow);
		}
		#endregion
    }
}
