/*
 * Shows and saves the properties of one mailing content item, found through the "q" query value.
 * DataBind splits the stored content type into a type and a code page for the form.
 * SaveButton_Click copies the form back into the Content. For savable HTML files it rewrites the
 * content-type META tag inside the file and saves that file; otherwise it saves the mailing. Both
 * buttons then refresh the preview and redirect to this page's "prop" tab.
 */
using System;
using System.IO;
using System.Text;
using System.Web.UI.WebControls;
using ActivePlus;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using ActivePlus.Web.HtmlParsing;
using ActivePlus.Text;
using welnoRen.Model;
using welnoRen.Model.Contents;
using welnoRen.UI.Web;
using welnoRen.UI.Web.Controls;
using HtmlEncoder = welnoRen.UI.Web.Controls.HtmlEncoder;
using UriTextBox = welnoRen.UI.Web.Controls.UriTextBox;
using Content = welnoRen.Model.Contents.Content;


namespace welnoRen.UI.Web 
{
	public class contentproperties : ProjectPageBase 
	{
		// controls

		protected System.Web.UI.WebControls.TextBox _txtName;
		protected ActivePlus.Web.Controls.TextBox _txtFileName;
		protected UriTextBox _txtUrl;
		protected ContentEncodingDropDown _ddlEncoding;
		protected CharsetDropDown _ddlCharset;
		protected ContentLanguageDropDown _ddlLanguage;
		protected System.Web.UI.WebControls.TextBox _txtType;
		protected HtmlEncoder HtmlEncoder1;
		protected MemoTextBox _txtDescription;
		protected ImageRadioButton _rbBody;
		protected ImageRadioButton _rbAttachment;
		protected ImageRadioButton _rbInline;
		protected ImageCheckBox _chkScript;
		protected ImageCheckBox _chkPdf;
		protected ImageCheckBox _chkEmbed;
		protected ImageCheckBox _chkZip;
		protected ImageCheckBox _chkAlternate;
		protected SaveBar _sb;

		// const
		
		protected const string GlobalCheckScript = @"updateUI();";
		
		// members
		
		protected Content _oContent;
		/// <summary>
		/// Filled by DataBind before base binding, so binding expressions on the page can read
		/// them.
		/// </summary>
		protected int _iCodePage;
		protected string _sContentType;
		
		
		#region Page event handlers
		
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);

			((LinkButton)_sb.SaveButton).Click += new EventHandler(SaveButton_Click);
			((LinkButton)_sb.CancelButton).Click += new EventHandler(CancelButton_Click);
		}
		
		
		// Set focus on name, when page is about to be rendered
		//
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);

			_txtName.Focus();	

			// Register controls for keyboard management
			//
			_sb.RegisterControl(_txtName);
			_sb.RegisterControl(_txtUrl);
			_sb.RegisterControl(_ddlEncoding);
			_sb.RegisterControl(_ddlCharset);
			_sb.RegisterControl(_ddlLanguage);
			_sb.RegisterControl(_txtType);
			_sb.RegisterControl(_txtDescription);
			_sb.RegisterControl(_rbBody);
			_sb.RegisterControl(_rbAttachment);
			_sb.RegisterControl(_rbInline);
			_sb.RegisterControl(_chkScript);
			_sb.RegisterControl(_chkPdf);
			_sb.RegisterControl(_chkEmbed);
			_sb.RegisterControl(_chkZip);
			_sb.RegisterControl(_chkAlternate);
			if(_txtFileName.Visible)
			{
				_sb.RegisterControl(_txtFileName);
			}

			// Changing the disposition radio or the type text reruns the client-side updateUI
			// check.
			Javascript.AppendToAttribute(_rbBody, "onclick", GlobalCheckScript);
			Javascript.AppendToAttribute(_txtType, "onchange", GlobalCheckScript);
			Javascript.AppendToAttribute(_rbBody, "onclick", GlobalCheckScript);

		}
		public override void DataBind()
		{
			try
			{
				// Show content info
				//
				ContentType ctContent = new ContentType(this.ProjectContent.Content.ContentType);

				// A charset in the stored type decides the code page. For example, "text/html;
				// charset=utf-8" goes through the server's charset manager, while "text/plain"
				// with no charset falls back to the mailing's render code page.
				_iCodePage = string.IsNullOrEmpty(ctContent.Charset)? this.Mailing.Render.CodePage: Common.GetCurrentServer().CharsetManager.GetCodePageFromCharset(ctContent.Charset);
				_sContentType = ctContent.Type;
				
				base.DataBind ();
			}
			catch(System.Threading.ThreadAbortException) {}
		}
		#endregion
		
		#region Protected Properties
		protected string ContentLength
		{
			get 
			{
				string sLength = null;
				// A size is shown only for plain file contents whose file exists on disk; HTTP and
				// personalized contents show the "NotAvailable" text.
				if(this.IsFileContent && this.ContentFile.Exists)
					sLength = ByteUnit.ToString(this.ContentFile.Length);
				else
					sLength = Resources.Resource.GetString("NotAvailable");
				
				return sLength;
			}
		}
		
		protected Content Content
		{
			get
			{
				// Null when the "q" query value is missing or empty; otherwise the project
				// content's Content is cached for the request.
				if(_oContent==null)
				{
					// Do nothing if query string is invalid
					if(string.IsNullOrEmpty(Request.QueryString["q"]))
						return null;

					// get the ProjectContent this is calling for
					_oContent = this.ProjectContent.Content;
				}
				return _oContent;

			}
		}
		
		protected string ContentLastWriteTime
		{
			get 
			{ 
				// MinValue marks "no time known", covering non-file contents and any time not
				// above it returned by GetLastWriteTime.
				DateTime dtLastWrite = DateTime.MinValue;
				if(this.IsFileContent)
					dtLastWrite = this.Content.GetLastWriteTime(this.Mailing);
				
				if(dtLastWrite > DateTime.MinValue)
					return DateTimeLabel.GetString(dtLastWrite);
				else
					return Resources.Resource.GetString("NotAvailable");
			}
		}
		protected FileInfo ContentFile
		{
			// A new FileInfo is built on each access from the mailing-resolved path of the
			// content's FileName.
			get{return new FileInfo(welnoRen.Model.Common.GetFullPath(Mailing, Content.FileName));}
		}
		protected bool IsFileContent
		{
			// File contents are those that are neither HTTP nor personalized.
			get{return !Content.IsHttpContent && ! Content.IsPersonalizedContent;}
		}
		#endregion
		#region Protected Methods

		// Save form information and exit:
		private void SaveButton_Click(object sender, System.EventArgs e) 
		{
			try
			{
				// Validate the URL if we are on an HTTP mailing content
				//
				if(Content.IsHttpContent)
					this._txtUrl.Validate();
				
				// Build content type
				//
				ContentType oContType = null;
				// Personalized contents keep their content type untouched, and oContType stays
				// null for them.
				if(!Content.IsPersonalizedContent)                  
				{
				
					// Build content type
					//
					int iCodePage;
					// The charset name comes from the selected code page, falling back to the
					// mailing's code page when the selection is not a number.
					oContType = new ContentType(
						_txtType.Text,
						Common.GetCurrentServer().CharsetManager.GetCharsetFromCodePage(Int32.TryParse(_ddlCharset.SelectedValue, out iCodePage)? iCodePage: this.Mailing.Render.CodePage ).Name
					);

					// The charset is stored only when the charset dropdown has a non-empty
					// selection. For example, type "text/html" with an empty selection stores just
					// "text/html".
					Content.ContentType = (_ddlCharset.SelectedValue.Length>0)? oContType.ToString(): oContType.Type;
				}

				// Copy parameters
				//
				Content.CompressToZip = Content.IsZipCompressible? _chkZip.Checked: false;
				Content.ContainsScript = Content.IsScriptContainable? _chkScript.Checked: false;
				Content.ConvertToPdf = Content.IsPdfConvertible? _chkPdf.Checked: false;
				Content.MessageBody = _rbBody.Checked;
				Content.Description = _txtDescription.Text;
				// Both the body choice and the inline choice give an inline disposition; only the
				// attachment choice gives Attachment.
				Content.Disposition = _rbInline.Checked || _rbBody.Checked ? ContentDisposition.Inline : ContentDisposition.Attachment;
				Content.EmbedExternalImages = Content.IsExternalImagesEmbeddable? _chkEmbed.Checked: false;
				Content.AlternateText = Content.IsAlternateTextAvailable? _chkAlternate.Checked: false;
				// Encoding names are parsed case-insensitively from the dropdown value.
				Content.Encoding = (ContentEncoding)Enum.Parse(typeof(ContentEncoding), _ddlEncoding.SelectedValue, true);
				Content.LocaleId = welnoRen.Model.Contents.Content.GetLocaleId(_ddlLanguage.SelectedValue);
				Content.Name = _txtName.Text;

				// 
				// Copy filename
				//
				if(Content.IsHttpContent)
				{
					// Name and path
					//
					Content.FileName = _txtUrl.Text;
				}
				else if(Content.IsPersonalizedContent)
				{
					// HTTP contents take their FileName from the URL box and personalized ones
					// from the file name box; file contents keep their existing FileName.
					Content.FileName = _txtFileName.Text;
				}
				
				// Correct HTML saved by Mozilla/FreeTextBox
				// encoding <meta http-equiv="content-type" content="text/html; charset=UTF-8"> as
				// "contentType&quot;&gt;".
				//
				if(Content.IsSavable && Content.Format==FileFormat.Html)
				{
					// Load the content
					//
					FileContent oFile = (FileContent)this.Content;
					string sContent = oFile.LoadData(this.Mailing);

					// Locate current <META> tag, if any
					//
					HtmlDocument doc = new HtmlDocument(sContent);
					// offset and length mark the span to replace; a length of 0 means the new META
					// is inserted without removing anything.
					int offset = 0, length = 0;
					HtmlMark m = new HtmlMark();
					// The last META tag with http-equiv="content-type" wins; its span is replaced
					// below.
					while(doc.GetNextTag(ref m, "META"))
					{
						// Is this <META http-equiv="Content-Type">?
						//
						if(string.Equals((string)((HtmlMark)m.Clone()).GetAttribute("http-equiv").Value, "content-type", StringComparison.OrdinalIgnoreCase))
						{
							offset = m.Offset;
							length = m.Length;
						}
					}
					// Not a valid HTML so try HEAD
					if(offset == 0)
					{
						// With no content-type META, the insert point becomes the end of the first
						// head tag's span.
						m = new HtmlMark();
						if(doc.GetNextTag(ref m, "head"))
						{
							offset =  m.Offset + m.Length;
						}
					}
					// Not a valid HTML so try HTML
					if(offset == 0)
					{
						// With no head tag either, the html tag is tried; if that fails too,
						// offset stays 0 and the META goes at the very start.
						m = new HtmlMark();
						if(doc.GetNextTag(ref m, "html"))
						{
							offset =  m.Offset + m.Length;
						}
					}
					StringBuilder sb = new StringBuilder();
					sb.Append(sContent.Substring(0, offset));
					// For example, a matched META spanning offset 40 and length 60 keeps
					// characters 0–39 and resumes at 100, so the old tag is dropped and the new
					// one takes its place.
					string after = sContent.Substring(offset + length);
					sb.AppendFormat("<meta http-equiv=\"content-type\" content=\"{0}\">", oContType );
					sb.Append(after);
									
					// Save now
					//
					oFile.SaveData(this.Mailing, sb.ToString(), true);
				}
				else
				{
					 // Contents that are not savable HTML only have their changed properties saved
					 // with the mailing.
					 this.Mailing.Save();
				}

				// Refresh mailing
				ProjectPreview.Refresh();

				// Reload page
				//
				ReloadPage();
			}
			catch(System.Threading.ThreadAbortException) {}
			catch(Exception ex) {Common.RedirectError(ex);}
		}

		// Abandon any modifications and exit:
		private void CancelButton_Click(object sender, System.EventArgs e) 
		{
			try
			{
				// Nothing to cancel, just reload the page
				this.ReloadPage();
			}
			catch(System.Threading.ThreadAbortException) {}
			catch(Exception ex) {Common.RedirectError(ex);}
		}

		/// <summary>
		/// Response.Redirect ends the response by aborting the thread, which the empty catch blocks
		/// in both button handlers absorb. The URL uses the current Content.Name, so a renamed
		/// content is found again.
		/// </summary>
		private void ReloadPage()
		{
			// Reload page
			//
			Response.Redirect(ProjectItemManager.BuildUrl(
				"content",
				"contentproperties.aspx",
				"tab", "prop",
				"q", Content.Name
				));
			
		}

		#endregion

	}
}
