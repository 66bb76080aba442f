/*
 * Code-behind for the page that adds a content item to the selected project. On Save, the chosen
 * radio button decides the item type: a web address, a personalized file, an existing project
 * file, a network file or a new file. The handler fills in the item's fields, checks the
 * file-based choices, and picks message body, disposition and script flags. It then adds the item
 * to the project's content collection, saves, refreshes the preview and redirects to the contents
 * list. DataBind fills in a unique default name and the first file type only on the first request,
 * so posted values are not overwritten.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;
using welnoRen.Model.Contents;
using ActivePlus.Web;
using System.Web.Services;
using System.Xml.XPath;
using Content = welnoRen.Model.Contents.Content;


namespace welnoRen.UI.Web
{
    public partial class contentadd : welnoRen.UI.Web.Controls.ProjectPageBase
    {
        /// <summary>
        /// Address of this page for the selected project; when a tab is selected, its name goes in
        /// the "tab" query parameter so the page reopens on that tab.
        /// </summary>
        public static string Url
        {
            get
            {
                TabItem selectedTab = TabItemList.Current.Selected;
                if (TabItemList.Current.Selected == null)
                {
                    return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl("contentadd.aspx"));
                }

                string selectedName = selectedTab.Name;

                return Common.UrlResolve(ProjectItemManager.Current.Selected.BuildUrl("contentadd.aspx", "tab", selectedName));
            }
        }

        /// <summary>
        /// Content collection of the selected project, or a new empty collection when the selected
        /// item is not a ProjectContents or has no contents, so callers never get null.
        /// </summary>
        static private ContentCollection Contents
        {
            get
            {
                ProjectContents projectItem = ProjectItemManager.Current.Selected as ProjectContents;
                return projectItem != null && projectItem.Contents != null
                    ? projectItem.Contents
                    : new ContentCollection();
            }
        }

        /// <summary>
        /// Choices for the new-file list; each item's value is the extension that goes into the
        /// file name, and the first entry is the default selected in DataBind.
        /// </summary>
        protected static ListItemCollection FileTypes
        {
            get
            {
                ListItemCollection list = new ListItemCollection();
                list.Add(new ListItem(Resource.GetString("ContentAddHTML"), ".htm"));
                list.Add(new ListItem(Resource.GetString("ContentAddText"), ".txt"));
                list.Add(new ListItem(Resource.GetString("ContentAddVBScript"), ".vbs"));
                return list;
            }
        }

        /// <summary>
        /// The save bar's buttons are wired during Init so their click events are raised on
        /// postback.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            _sb.SaveButton.Click += new EventHandler(SaveButton_Click);
            _sb.CancelButton.Click += new EventHandler(CancelButton_Click);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if(this.IsPostBack)
            {
                DataBind();
            }
        }

        /// <summary>
        /// Builds a Content of the type picked by the radio buttons, applies shared settings, adds
        /// it and saves; any failure other than the redirect's abort is sent to the error page.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            try
            {
                Content newItem;

                if (_rbHttp.Checked == true)
                {
                    HttpContent newHtml = new HttpContent();
                    newHtml.Name = _txtName.Text;
                    _txtUrl.Validate();

                    if (_chkWebContentProtected.Checked == true)
                    {
                        newHtml.UserName = _txtUserName.Text;
                        newHtml.UserPassword = _txtPassword.Text;
                    }

                    newHtml.FileName = _txtUrl.Text;
                    newItem = newHtml;
                }
                else if (_rbPersonalized.Checked == true)
                {
                    PersonalizedContent newPersonal = new PersonalizedContent();
                    newPersonal.Name = _txtName.Text;
                    newPersonal.FileName = _txtPersonalized.Text;

                    newPersonal.Validate();
                    newItem = newPersonal;
                }
                else
                {
                    FileContent newFile = new FileContent();
                    newFile.Name = _txtName.Text;

                    if (_rbExisting.Checked == true)
                    {
                        // No selection leaves the name empty, which the check below turns into
                        // ErrFileNotSelected; otherwise the path gets a %ProjectDir% prefix and
                        // backslashes, e.g. "sub/page.htm" becomes "%ProjectDir%\sub\page.htm".
                        newFile.FileName = string.IsNullOrEmpty(_fb.SelectedValue) == true ? string.Empty : String.Format(@"{0}\{1}", "%ProjectDir%", _fb.SelectedValue.Replace('/', '\\'));
                    }
                    else if (_rbExistingNetwork.Checked == true)
                    {
                        newFile.FileName = _txtExistingNetwork.Text;
                    }
                    else
                    {
                        // The extension is taken from the raw posted form value; when nothing was
                        // posted it falls back to ".htm".
                        string extension = Request.Form[_lstFileExtensions.UniqueID];
                        if (string.IsNullOrEmpty(extension) == true)
                        {
                            extension = ".htm";
                        }

                        // The new file name is built from the project directory, the typed name
                        // and the extension, and is then stored with the %ProjectDir% prefix.
                        string newName = welnoRen.Model.Common.GetUniqueFileName(Mailing.ProjectDirectory, _txtName.Text, extension);
                        newFile.FileName = String.Format(@"{0}\{1}", "%ProjectDir%", newName);
                    }

                    // The empty-name checks run only after all three file branches, so each choice
                    // gets its own error message.
                    if (_rbExisting.Checked == true && string.IsNullOrEmpty(newFile.FileName) == true)
                    {
                        throw welnoRen.Model.Common.ResourceException("ErrFileNotSelected");
                    }
                    else if ((_rbNew.Checked == true || _rbExistingNetwork.Checked == true) && string.IsNullOrEmpty(newFile.FileName) == true)
                    {
                        throw welnoRen.Model.Common.ResourceException("ErrEmptyFileName");
                    }
                    else
                    {
                        if (_rbExistingNetwork.Checked == true)
                        {
                            // A network file must be given as a UNC path starting with two
                            // backslashes, and must exist as seen from the server's FileInfo
                            // check.
                            if (newFile.FileName.StartsWith(@"\\") == false)
                            {
                                throw welnoRen.Model.Common.ResourceException("ErrNetworkFileInvalidFmt", _txtExistingNetwork.Text);
                            }
                            else if (new FileInfo(newFile.FileName).Exists == false)
                            {
                                throw welnoRen.Model.Common.ResourceException("ErrNetworkFileDoesNotExistFmt", _txtExistingNetwork.Text);
                            }
                        }
                    }

                    // The content type is worked out from the file name and the mailing's charset,
                    // and is set only when one is found.
                    ContentType mimeType = WebUtility.GetContentType(newFile.FileName, Mailing.Render.Charset.Name);
                    if (mimeType != null)
                    {
                        newFile.ContentType = mimeType.ToString();
                    }

                    newItem = newFile;
                }

                newItem.Description = _txtDescription.Text;
                // An item becomes the message body only if it is capable of it and the collection
                // does not yet have one, so the first capable item added takes that role.
                if (newItem.IsMessageBodyCapable == true && Contents.GetMessageBody() == null)
                {
                    newItem.MessageBody = true;
                }
                else if (newItem.IsAlternateMessageBodyCapable == true && Contents.GetAlternateMessageBody() == null)
                {
                    newItem.MessageBody = true;
                }

                // Items that can be a message body are inline; all others are attachments.
                newItem.Disposition = newItem.IsMessageBodyCapable == true ? ContentDisposition.Inline : ContentDisposition.Attachment;

                if (newItem.IsScriptContainable == true)
                {
                    newItem.ContainsScript = true;
                }

                Contents.Add(newItem);

                // A new file gets initial data through SaveData: an empty HTML skeleton with the
                // mailing's charset when ".htm" was posted (compared without case), otherwise an
                // empty string. The other choices call Mailing.Save instead.
                if (_rbNew.Checked == true)
                {
                    // Cast to FileContent will result in failure in the event that
                    // we support new file-system based item types.
                    (newItem as FileContent).SaveData(Mailing,
                        String.Compare(Request.Form[_lstFileExtensions.UniqueID], ".htm", true) == 0
                            ? string.Format(
@"<html>
<head>
	<meta http-equiv=""content-type"" content=""text/html; charset={0}"">
</head>
<body>
</body>
</html>", Mailing.Render.Charset.Name)
                            : string.Empty, true);
                }
                else
                {
                    Mailing.Save();
                }

                // The preview is refreshed before the redirect so that it shows the added item.
                ProjectPreview.Refresh();

                // Response.Redirect ends the request by throwing ThreadAbortException; that
                // exception is caught and ignored so that it does not reach RedirectError.
                Response.Redirect(ProjectContents.BuildUrl(null));
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception x)
            {
                Common.RedirectError(x);
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect(ProjectContents.BuildUrl(null));
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch(Exception x)
            {
                Common.RedirectError(x);
            }
        }

        /// <summary>
        /// Registers the input controls with _sb, and makes every radio button and the protected
        /// check box call the client-side updateUI().
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            _sb.RegisterControl(_fb);
            _sb.RegisterControl(_lstFileExtensions);
            _sb.RegisterControl(_rbExisting);
            _sb.RegisterControl(_rbExistingNetwork);
            _sb.RegisterControl(_rbHttp);
            _sb.RegisterControl(_rbNew);
            _sb.RegisterControl(_rbPersonalized);
            _sb.RegisterControl(_txtDescription);
            _sb.RegisterControl(_txtName);
            _sb.RegisterControl(_txtUrl);
            _sb.RegisterControl(_txtExistingNetwork);
            _sb.RegisterControl(_txtPersonalized);

            Javascript.AppendToAttribute(_rbNew, "onclick", "updateUI()");
            Javascript.AppendToAttribute(_rbHttp, "onclick", "updateUI()");
            Javascript.AppendToAttribute(_rbExisting, "onclick", "updateUI()");
            Javascript.AppendToAttribute(_rbExistingNetwork, "onclick", "updateUI()");
            Javascript.AppendToAttribute(_rbPersonalized, "onclick", "updateUI()");
            Javascript.AppendToAttribute(_chkWebContentProtected, "onclick", "updateUI()");

            _txtName.Focus();
        }

        public override void DataBind()
        {
            base.DataBind();

            // Defaults are set only on the first request; on postbacks the user's entries stay as
            // they are.
            if (this.IsPostBack == false)
            {
                _txtName.Text = GetDefaultContentName();
                _lstFileExtensions.SelectedValue = FileTypes[0].Value;
            }
        }

        /// <summary>
        /// Returns the resource default name, or the first free numbered form of it. Example: if
        /// "Name" and "Name (2)" exist, the loop tries "Name (2)", then "Name (3)", and returns
        /// "Name (3)".
        /// </summary>
        private static string GetDefaultContentName()
        {
            ContentCollection contents = Contents;
            int current = 2;
            string name = Resource.GetString("ContentDefaultName");
            string pattern = name + " ({0})";
            // The loop stops when the collection's indexer returns null for a name, which means
            // the name is free.
            while (contents[name] != null)
            {
                name = string.Format(pattern, current);
                current++;
            }

            return name;
        }
    }
}
