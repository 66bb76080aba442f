/*
 * Uploads a MIME message file into the currently selected project folder. The upload control's
 * FileReceived handler reads the whole posted stream into a byte array and passes it, with the
 * folder ID, to Mailing.AddMessage. Any failure in that handler goes to the shared error redirect.
 * The import button only redirects to the selected item's URL. At pre-render, cancel becomes a
 * browser-history link and focus moves to the upload field.
 */
#region Using directives

using System;
using System.Data;
using System.Resources;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel.Design;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.Model;
using welnoRen.Model.Messaging;
using welnoRen.Model.Messaging.Messages;
using welnoRen.Model.Trends;
using welnoRen.UI.Web;
using ActivePlus.Web;
using ActivePlus.Web.Configuration;
using ActivePlus.Web.UI.HtmlControls;
using ActivePlus.Web.Controls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Util;

#endregion Using directives

namespace welnoRen.UI.Web
{
    public class importmessage : ProjectPageBase
    {

        #region Controls generated -----
        protected welnoRen.UI.Web.Controls.Header Header1;
        protected ActivePlus.Web.Controls.FileUpload _fu;
        protected welnoRen.UI.Web.Controls.ImportMessageButton _btImport;
        protected ActivePlus.Web.Controls.HtmlWhitespace HtmlWhiteSpace1;
        protected welnoRen.UI.Web.Controls.CancelButton _btCancel;
        #endregion Controls generated -----

        #region Webform Methods

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Cancel works as a client-side back link through its href, so using it posts nothing
            // to the server.
            _btCancel.Attributes.Add("href", "javascript:history.back();");
            
            _fu.Focus();
        }

        #endregion Webform Methods


        #region event Handlers

        /// <summary>
        /// Navigation only; the uploaded file is stored by _fu_FileReceived, not here.
        /// </summary>
        protected void _btImport_Click(object sender, EventArgs e)
        {
            // redirect to folder selection
            Response.Redirect(ProjectItemManager.Current.Selected.BuildUrl(null));
        }


        protected void _fu_FileReceived(object sender, EventArgs e)
        {

            //////////////////////////////////////////////////
            // read the MIME file and add to a folder

            try
            {
                using (System.IO.Stream s = _fu.PostedFile.InputStream)
                {
                    // A null stream ends the handler quietly and nothing is imported.
                    if (s == null)
                    {
                        return;
                    }
                    // The buffer is sized from the stream's Length and filled with one Read call
                    // starting at offset 0.
                    byte[] byteArray = new byte[s.Length];
                    s.Read(byteArray, 0, byteArray.Length);
                    s.Close();
                    long iFolderId = ProjectFolder.Folder.ID;
                    // The raw bytes are handed over unparsed, together with the ID of the folder
                    // that ProjectFolder currently points to.
                    Mailing.AddMessage(byteArray, iFolderId);

                }
            }
            catch (Exception ex)
            {
                // Any exception from reading or from AddMessage is sent to the shared error
                // redirect instead of reaching the page.
                Common.RedirectError(ex);
            }

        }
        #endregion event Handlers



        #region properties

        protected string ImportMessageLbl
        {
            get
            {
                // The folder name fills the first placeholder of the localized label format.
                string format = Resource.GetString("ImportMessageLblFmt");
                string name = ProjectFolder.Folder.Name;
                return string.Format(format, name);
            }
        }

        #endregion properties
    }
}
