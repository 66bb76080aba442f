/*
 * Shows the current mailing content in an editor or viewer chosen by its format, and writes edits
 * back when the user saves. CreateChildControls adds one control tree to the _plh placeholder.
 * Text and HTML files get an editor, and other formats get a generic, picture or iframe view.
 * Personalized content gets either a read-only view of its single file or a table describing every
 * file. SaveData later reads the edited text from the first control in _plh, so it relies on the
 * editor having been added there. Page_Init wires the save bar buttons, and any unexpected error
 * goes to Common.RedirectError.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using welnoRen.UI.Web.Controls;
using welnoRen.Model.Exceptions;
using welnoRen.Model;
using Contents = welnoRen.Model.Contents;

namespace welnoRen.UI.Web {
	public class content : welnoRen.UI.Web.Controls.ProjectPageBase {
		protected SavePreviewBar _sb;
		
		protected void Page_Init(object sender, System.EventArgs e) 
		{
			// Handlers are attached in Page_Init so they exist before postback events are raised
			// for the save bar buttons.
			_sb.SaveButton.Click += new EventHandler(SaveButton_Click);
			_sb.SaveAndPreviewButton.Click += new EventHandler(SaveAndPreviewButton_Click);
			_sb.CancelButton.Click += new EventHandler(CancelButton_Click);
		}

		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			// A ThreadAbortException, as raised when a response is ended by a redirect, is
			// swallowed so that it does not reach the error page; any other failure is passed to
			// Common.RedirectError.
			try 
			{
				SaveData();
				Common.ReloadPage();
			}
			catch (System.Threading.ThreadAbortException) 
			{
			}
			catch (Exception ex) 
			{
				Common.RedirectError(ex);
			}
		}
		private void SaveAndPreviewButton_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// The data is saved before the redirect, so the preview built from
				// Common.GetPreviewUrl shows the new text.
				SaveData();
				Response.Redirect(Common.GetPreviewUrl(Content));
			}
			catch (System.Threading.ThreadAbortException) 
			{
			}
			catch (Exception ex) 
			{
				Common.RedirectError(ex);
			}
		}
		private static void CancelButton_Click(object sender, System.EventArgs e)
		{
			// Nothing is saved here; the page is simply reloaded.
			Common.ReloadPage();
		}

		protected PlaceHolder _plh;
		
		#region Web Form Designer generated code

		protected override void CreateChildControls() 
		{
			base.CreateChildControls ();
				
			try
			{
				// The order of the case blocks has no effect: every format not named by a case,
				// Picture, Http or the others, falls to the default ContentGeneric view.
				switch (Content.Format)
				{
					case FileFormat.Text:
					{
						TextArea plain = new TextArea();
						Contents.FileContent sfc = (Contents.FileContent)Content;
						plain.Text = sfc.LoadData(Mailing);
						_plh.Controls.Add(plain);
						_sb.RegisterControl(plain);
						// Users without the ModifyMailings permission can view the text but not
						// edit it.
						plain.ReadOnly = !Security.ModifyMailings;
						plain.Focus();
						_sb.Register();
						break;
					}
					case FileFormat.Html:
					{
						ContentHtml html = new ContentHtml();
						Contents.FileContent sfc = (Contents.FileContent)Content;
						html.Text = sfc.LoadData(Mailing);
						html.EnableAms = true;
						// The data source is only offered when the mailing has at least one
						// receiver.
						html.EnableDataSource = Mailing.Receivers.Count > 0;
						html.Focus = true;
						_plh.Controls.Add(html);
						_sb.Register();
						break;
					}
					default:
					{
						Controls.ContentGeneric genControl = new ContentGeneric();
						genControl.Content = Content;
						genControl.DataBind();
						_plh.Controls.Add(genControl);
						break;
					}
					case FileFormat.Picture:
					{
						ContentPicture picControl = new ContentPicture();
						picControl.ContentName = Content.Name;
						_plh.Controls.Add(picControl);
						break;
					}
					case FileFormat.Http:
					{
						HtmlGenericControl frm = new HtmlGenericControl("iframe");
						// The iframe loads file.aspx with the query pair type=http, built by
						// ProjectContent.BuildUrl, instead of embedding the content here.
						string url = this.ProjectContent.BuildUrl("file.aspx", new string[]{"type","http"});
						frm.Attributes["src"] = url;
						frm.Attributes["class"] = "httpcontent";
						frm.Attributes["scrolling"] = "auto";
						frm.Attributes["frameborder"] = "0";
						_plh.Controls.Add(frm);
						break;
					}
					case FileFormat.Personalized:
					{
                        bool singleFile = false;
                        bool html = false;
                        bool text = false;

                        Contents.PersonalizedContent mktc = (Contents.PersonalizedContent)Content;
                        Contents.PersonalizedContentFileCollection files = mktc.GetFiles(Mailing);
                        // Only a personalized content with exactly one file can be shown inline,
                        // and only when its extension is known. Extensions are compared ignoring
                        // case, and LastIndexOf takes the last dot. For example, "Offer.HTML"
                        // gives ".HTML" and sets html, while "report.pdf" or a name with no dot
                        // leaves singleFile false and falls through to the file table.
                        if (files.Count == 1) 
                        {
                            string file = files[0].Name;
                            int pos = file.LastIndexOf('.');
                            if (pos != -1) 
                            {
                                string ext = file.Substring(pos);
                                html = String.Compare(ext, ".htm", true) == 0 
                                    || String.Compare(ext, ".html", true) == 0 
                                    || String.Compare(ext, ".shtml", true) == 0 
                                    || String.Compare(ext, ".mht", true) == 0;
                                text = String.Compare(ext, ".txt", true) == 0
                                    || String.Compare(ext, ".xml", true) == 0;
                                bool image = String.Compare(ext, ".jpg", true) == 0 
                                    || String.Compare(ext, ".jpeg", true) == 0 
                                    || String.Compare(ext, ".jpe", true) == 0 
                                    || String.Compare(ext, ".gif", true) == 0 
                                    || String.Compare(ext, ".png", true) == 0
                                    || String.Compare(ext, ".bmp", true) == 0;

                                singleFile = html || text || image;
                            }
                        }

                        if (singleFile) 
                        {
                            Contents.PersonalizedContentFile file = files[0];
                            
                            if (html) 
                            {
                                ContentHtml htm = new ContentHtml();
                                htm.ReadOnly = true;
                                // The file bytes are decoded with Encoding.Default and shown in a
                                // read-only HTML editor.
                                htm.Text = System.Text.Encoding.Default.GetString(file.GetBytes());
                                _plh.Controls.Add(htm);
                                _sb.Register();
                            } 
                            else if (text)
                            {
                                Panel pnl = new Panel();
                                Label lbl = new Label();
                                // The text is HTML-encoded before it goes into the Label, because
                                // a Label renders its Text as raw markup.
                                lbl.Text = HttpUtility.HtmlEncode(System.Text.Encoding.Default.GetString(file.GetBytes()));
                                if (lbl.Text.Length == 0) 
                                {
                                    // An empty file would render nothing, so a localized message
                                    // naming the file is shown in its place.
                                    lbl.Text = String.Format(Resources.Resource.GetString("EmptyTextFileFmt"), file.Name);
                                }
                                pnl.Controls.Add(lbl);
                                _plh.Controls.Add(pnl);
                            } 
                            else 
                            {
                                System.Web.UI.WebControls.Image thImg = new System.Web.UI.WebControls.Image();
                                // The image URL carries the content name as q, not the file name,
                                // so file.aspx resolves the image from the content.
                                thImg.ImageUrl = ProjectItemManager.BuildUrl("personalizedimage", "file.aspx", new string[]{"q", mktc.Name});
                                _plh.Controls.Add(thImg);
                            }
                        } 
                        else 
                        {
                            bool localPaths = false;
                            // The regex is not anchored, so any drive-letter path such as
                            // "C:\data" anywhere in RelativeLocation counts as local.
                            System.Text.RegularExpressions.Regex reLocal = new System.Text.RegularExpressions.Regex(@"[a-zA-Z]{1}:\\");
                            ActivePlus.Web.Controls.HtmlDiv files_tab = new ActivePlus.Web.Controls.HtmlDiv();
                            files_tab.Attributes["class"] = "files";
							
                            foreach (Contents.PersonalizedContentFile file in files)
                            {
                                // Once one file matches, localPaths stays true; that file and all
                                // later ones get plain labels, while files listed earlier keep
                                // their download links.
                                if (!localPaths)
                                {
                                    localPaths = reLocal.IsMatch(file.RelativeLocation);
                                }

                                ActivePlus.Web.Controls.HtmlDiv file_tab = new ActivePlus.Web.Controls.HtmlDiv();
                                Table fileTable = new Table();
                                file_tab.Attributes["class"] = "file";
                                Label lblName = new Label();
                                lblName.Text = Resources.Resource.GetString("PersonalizedContentFileNameLabel");
                                System.Web.UI.Control lblNameValue;
                                if (!localPaths)
                                {
                                    lblNameValue = new ActivePlus.Web.Controls.Link();
                                    ActivePlus.Web.Controls.Link lnkName = (ActivePlus.Web.Controls.Link)lblNameValue;
                                    lnkName.Text = file.Name;
                                    // The filePath variable is declared inside the loop, so each
                                    // closure captures its own path. The handler only acts when
                                    // the posted parameter matches it exactly, ordinally.
                                    string filePath = System.IO.Path.Combine(file.RelativeLocation, file.Name);
                                    lnkName.ClickParam = filePath;
                                    lnkName.Click += delegate(object s, ActivePlus.Web.Controls.LinkClickEventArgs a)
                                    {
                                        if (String.Equals(a.Param, filePath, StringComparison.Ordinal))
                                        {
                                            lblNameValue_Click(s, a);
                                        }
                                    };
                                }
                                else
                                {
                                    lblNameValue = new Label();
                                    ((Label)lblNameValue).Text = file.Name;
                                }
                                TableRow trName = new TableRow();
                                TableCell tcName = new TableCell();
                                tcName.Controls.Add(lblName);
                                TableCell tcNameValue = new TableCell();
                                tcNameValue.Controls.Add(lblNameValue);
                                trName.Cells.Add(tcName);
                                trName.Cells.Add(tcNameValue);
                                fileTable.Rows.Add(trName);

                                // The location row is added only when the file has a relative
                                // location.
                                if (file.RelativeLocation.Length > 0)
                                {
                                    Label lblLocString = new Label();
                                    lblLocString.Text = Resources.Resource.GetString("PersonalizedContentFileLocationLabel");
                                    Label lblLocation = new Label();
                                    lblLocation.Text = file.RelativeLocation;
                                    TableRow trLocation = new TableRow();
                                    TableCell tcLocString = new TableCell();
                                    tcLocString.Controls.Add(lblLocString);
                                    TableCell tcLocation = new TableCell();
                                    tcLocation.Controls.Add(lblLocation);
                                    trLocation.Cells.Add(tcLocString);
                                    trLocation.Cells.Add(tcLocation);
                                    fileTable.Rows.Add(trLocation);
                                }
                                
                                Label lblSizeString = new Label();
                                lblSizeString.Text = Resources.Resource.GetString("PersonalizedContentFileSizeLabel");
                                Label lblSize = new Label();
                                // The size is shown as the raw number from file.Size, with no unit
                                // formatting.
                                lblSize.Text = file.Size.ToString();
                                TableRow trSize = new TableRow();
                                TableCell tcSizeString = new TableCell();
                                tcSizeString.Controls.Add(lblSizeString);
                                TableCell tcSize = new TableCell();
                                tcSize.Controls.Add(lblSize);
                                trSize.Cells.Add(tcSizeString);
                                trSize.Cells.Add(tcSize);
                                fileTable.Rows.Add(trSize);
                                
                                Label lblTypeString = new Label();
                                lblTypeString.Text = Resources.Resource.GetString("PersonalizedContentFileContentTypeLabel");
                                Label lblType = new Label();
                                lblType.Text = file.ContentType;
                                TableRow trType = new TableRow();
                                TableCell tcTypeString = new TableCell();
                                tcTypeString.Controls.Add(lblTypeString);
                                TableCell tcType = new TableCell();
                                tcType.Controls.Add(lblType);
                                trType.Cells.Add(tcTypeString);
                                trType.Cells.Add(tcType);
                                fileTable.Rows.Add(trType);

                                file_tab.Controls.Add(fileTable);
                                files_tab.Controls.Add(file_tab);
                            }

                            // When any path looked local, an explanatory note and a separator are
                            // placed above the file table.
                            if (localPaths)
                            {
                                Note pathsNote = new Note();
                                pathsNote.Text = Resources.Resource.GetString("PersonalizedContentNote");
                                _plh.Controls.Add(pathsNote);
                                ActivePlus.Web.Controls.HtmlBr br = new ActivePlus.Web.Controls.HtmlBr();
                                br.Attributes["class"] = "sep";
                                _plh.Controls.Add(br);
                            }
                            _plh.Controls.Add(files_tab);
                        }
                        break;
					}
				}
			}
			catch (System.Threading.ThreadAbortException)
			{}
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}


		/// <summary>
		/// Sends the clicked file to the browser as a download named after its last path segment. A
		/// UNC path, one starting with two backslashes, is read straight from disk into an array
		/// sized to the file length. Any other path is read through the current mailing's ReadFile.
		/// </summary>
		private static void lblNameValue_Click(object sender, ActivePlus.Web.Controls.LinkClickEventArgs args)
		{
			// FileInfo is used only to test the full path for the UNC prefix and to take the
			// download name.
			System.IO.FileInfo info = new System.IO.FileInfo(args.Param);
			welnoRen.Model.Mailing mail = Common.GetCurrentMailing();
			byte[] filebytes;
			if(info.FullName.StartsWith(@"\\")) //UNC
			{
				using( System.IO.FileStream fs = new System.IO.FileStream (info.FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read) ) 
				{
					int fslength =(int)fs.Length; 
					filebytes = new byte[fslength]; 
					fs.Read (filebytes, 0, fslength); 
					fs.Close(); 
				}
			}
			else
			{
				filebytes = mail.ReadFile(args.Param);
			}

			ActivePlus.Web.WebUtility.Download(filebytes, info.Name);
		}
		#endregion

		#region Some useful properties

		/// <summary>
		/// Each access reads ProjectContent.Content again; nothing is cached on this page.
		/// </summary>
		protected welnoRen.Model.Contents.Content Content
		{
			get
			{
				return ProjectContent.Content;
			}
		}

		/// <summary>
		/// Personalized content is savable only when it has exactly one file whose ContentType is
		/// "text/html", ignoring case. This check uses the content type, whereas
		/// CreateChildControls picks the view by file extension. Any other content uses its own
		/// IsSavable flag.
		/// </summary>
		protected bool Savable
		{
			get
			{
				bool saveable = false;
				if (Content.IsPersonalizedContent)
				{
					Contents.PersonalizedContentFileCollection files = ((Contents.PersonalizedContent)Content).GetFiles(Mailing);
					if (files.Count == 1 && String.Compare(files[0].ContentType, "text/html", true) == 0) 
					{
						saveable = true;
					}
				}
				else
				{
					saveable = Content.IsSavable;
				}
				return saveable;
			}
		}

		/// <summary>
		/// Only FileContent is saved, and only its Text and Html formats write data. Text is read
		/// from the posted form under the UniqueID of the first placeholder control, the text area
		/// that CreateChildControls added. Html is read from the ContentHtml control's Text. The
		/// preview is refreshed for any FileContent, even when nothing was written.
		/// </summary>
		protected void SaveData()
		{
			if (Content is Contents.FileContent) 
			{
				Contents.FileContent fc = (Contents.FileContent)Content;
				if (fc.Format == FileFormat.Text) 
				{
					string sData = Request.Form.Get(_plh.Controls[0].UniqueID);
					fc.SaveData(Mailing, sData, false);
				}
				else if (fc.Format == FileFormat.Html) 
				{
					string sData = ((ContentHtml)_plh.Controls[0]).Text;
					fc.SaveData(Mailing, sData, false);
				}

				ProjectPreview.Refresh();
			}
		}
		#endregion

	}

}
