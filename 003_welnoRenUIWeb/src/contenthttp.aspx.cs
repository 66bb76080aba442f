/*
 * Code-behind for the edit page of an HTTP content item: it shows the item's user name, password,
 * charset and form encoding, and a repeater of posted fields with an add/delete toolbar. On each
 * postback, Page_Load copies the charset and encoding lists into CurrentContent and binds the
 * repeater again; this also captures the header's select-all box before the toolbar click is
 * handled. Adding a field or editing one hands the content to contenthttpposted.aspx through
 * KeepContentAndRedirect. Save copies the fields into the item, stores it in the mailing by name,
 * saves, refreshes the preview and reloads the page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using welnoRen.Model;
using welnoRen.Model.Contents;
using ActivePlus.Web;
using HttpEncoding = welnoRen.Model.Contents.HttpEncoding;
using HttpDataMethod = welnoRen.Model.Contents.HttpDataMethod;

namespace welnoRen.UI.Web
{
    public partial class contenthttp : ContentHttpBase
    {
        /// <summary>
        /// Select-all box taken from the repeater header in _rpt_ItemDataBound; the delete action
        /// reads the checked row positions from it.
        /// </summary>
        protected SelectAllCheckBox _chkAll;

        /// <summary>
        /// Toolbar item IDs; WpItems creates the items with these IDs and _wpItems_Click switches
        /// on them.
        /// </summary>
        private const string PostedFieldAdd = "add";
        private const string PostedFieldDelete = "delete";

        protected void Page_Init(object sender, EventArgs e)
        {
            _sb.SaveButton.Click += new EventHandler(SaveButton_Click);
            _sb.CancelButton.Click += new EventHandler(CancelButton_Click);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.IsPostBack == true)
            {
                // The charset list's value is an index into the server's charset collection.
                CurrentContent.FieldsCharset = Common.GetCurrentServer().CharsetManager.Charsets[int.Parse(_ddlCharset.SelectedValue)];
                CurrentContent.FormEncoding = (HttpEncoding)Enum.Parse(typeof(HttpEncoding), _ddlEncoding.SelectedValue);
                // Binding here, during Load and so before postback click events, sets _chkAll
                // before _wpItems_Click reads it.
                _rpt.DataBind();
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            _sb.RegisterControl(_txtUserName);
            _sb.RegisterControl(_txtPassword);
            _sb.RegisterControl(_ddlCharset);
            _sb.RegisterControl(_ddlEncoding);

            if (string.IsNullOrEmpty(CurrentContent.UserPassword) == false)
            {
                // Make it just long enough to see the lenght of the hidden text only
                this.ClientScript.RegisterStartupScript(typeof(contenthttp),
                    "password", Javascript.EmbedInPage(string.Format(
                        "document.getElementById('{0}').value = '{1}';", _txtPassword.ClientID, "aaaaaaaaaaaaa")));
            }

            _txtUserName.Focus();

        }

        protected void _wpItems_Click(object sender, WebPartClickEventArgs e)
        {
            try
            {
                string id = e.ClickedItem;

                switch (id)
                {
                    case PostedFieldAdd:
                        KeepContentAndRedirect("contenthttpposted.aspx");
                        break;
                    case PostedFieldDelete:
                        // The rows' values are the positions of the posted fields.
                        List<HttpContentData> selectedData = new List<HttpContentData>();
                        // Items are collected first and removed afterwards so that removal does
                        // not shift positions still to be read. Example: with rows 0 to 4 and rows
                        // 1 and 3 checked, removing row 1 first would move the old row 3 to
                        // position 2.
                        foreach (object position in _chkAll.SelectedPositions) selectedData.Add(CurrentData[Convert.ToInt32(position)]);
                        foreach (HttpContentData item in selectedData)
                        {
                            CurrentData.Remove(item);
                        }
                        // The content is marked as changed before the redirect that reloads this
                        // page.
                        ContentDirty = true;

                        KeepContentAndRedirect("contenthttp.aspx");
                        break;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch(Exception x)
            {
                Common.RedirectError(x);
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Response.Redirect(ProjectContent.BuildUrl("contenthttp.aspx", true));
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The fields are written back only when the project's content is an HttpContent;
                // either way the page then reloads.
                if (ProjectContent.Content is HttpContent)
                {
                    CurrentContent.UserName = _txtUserName.Text;

                    // We compare for equality to the fabricated 13 char password text.
                    // If it is compared to the same, then we did not modify the password
                    // text and the original is left intact.  Otherwise it is replaced.
                    //
                    if(string.Compare(_txtPassword.Text, "aaaaaaaaaaaaa", false) != 0)
                    {
                        CurrentContent.UserPassword = _txtPassword.Text;
                    }

                    CurrentContent.FormEncoding = (HttpEncoding)Enum.Parse(typeof(HttpEncoding), _ddlEncoding.SelectedValue);
                    CurrentContent.FieldsCharset = Common.GetCurrentServer().CharsetManager.Charsets[int.Parse(_ddlCharset.SelectedValue)];

                    //Update the collection
                    Mailing.Contents[CurrentContent.Name] = CurrentContent;
                    Mailing.Save();
                    ProjectPreview.Refresh();
                }

                Common.ReloadPage();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception x)
            {
                Common.RedirectError(x);
            }
        }

        protected void _lnkEdit_Click(object sender, ActivePlus.Web.Controls.LinkClickEventArgs e)
        {
            // Opens the posted-field editor, passing the clicked row's parameter as "index".
            KeepContentAndRedirect("contenthttpposted.aspx", "index", e.Param);
        }

        protected void _rpt_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Header)
            {
                _chkAll = e.Item.FindControl("_chkAll") as SelectAllCheckBox;
            }
        }

        /// <summary>
        /// Form encoding choices; each value is the HttpEncoding member name, which Enum.Parse
        /// turns back into the enum on postback.
        /// </summary>
        protected static ListItemCollection Encodings
        {
            get
            {
                ListItemCollection list = new ListItemCollection();

                list.Add(new ListItem("application/x-www-form-urlencoded", HttpEncoding.FormUrlEncoded.ToString()));
                list.Add(new ListItem("multipart/form-data", HttpEncoding.MultiPartFormData.ToString()));
                return list;
            }
        }

        /// <summary>
        /// Add is enabled only with the ModifyMailings permission; Delete also needs at least one
        /// posted field.
        /// </summary>
        protected WebPartItemCollection WpItems
        {
            get
            {
                bool canModify = Security.ModifyMailings;
                WebPartItemCollection toolbarItems = new WebPartItemCollection();
                WebPartRedirectItem add = new WebPartRedirectItem(PostedFieldAdd, Resource.GetString("Add"), Resource.GetString("ContentHttpPostedFieldAddTitle"),
                    Constants.Image.AddIcon, Constants.Image.AddDisabledIcon);
                add.Enabled = canModify;
                WebPartItem delete = new WebPartItem(PostedFieldDelete, Resource.GetString("Delete"), Resource.GetString("ContentHttpPostedFieldDeleteTitle"),
                    Constants.Image.DeleteIcon, Constants.Image.DeleteDisabledIcon);
                delete.Enabled = canModify && CurrentData.Count > 0;
                toolbarItems.Add(add);
                toolbarItems.Add(delete);

                return toolbarItems;
            }
        }

        /// <summary>
        /// Maps a boxed HttpDataMethod to display text: null gives null, Post gives the post text,
        /// and every other value gives the URL text.
        /// </summary>
        protected static string GetMethodString(object value)
        {
            if (value == null)
            {
                return null;
            }
            else if ((HttpDataMethod)value == HttpDataMethod.Post)
            {
                return Resource.GetString("HttpMethodPost");
            }
            else
            {
                return Resource.GetString("HttpMethodUrl");
            }
        }
    }
}
