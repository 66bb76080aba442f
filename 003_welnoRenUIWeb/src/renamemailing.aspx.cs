/*
 * Renames the current mailing. At Init, an invalid mailing raises a resource exception that is
 * routed to the default error page; otherwise the save handler is hooked up. Pre-render adds a
 * client-side alert check on the name box using the pattern \w and turns cancel into a
 * history-back link. Saving renames the mailing through the current account and returns to
 * default.aspx.
 */
#region Using directives

using System;
using System.Web;
using System.Web.UI;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

#endregion Using directives

namespace welnoRen.UI.Web
{
    public class renamemailing : ProjectPageBase
    {
        #region Controls generated -----
        protected System.Web.UI.WebControls.TextBox _txtMailing;
        protected welnoRen.UI.Web.Controls.SaveBar _sb;
        #endregion Controls generated -----

        #region WebForm Methods

        protected void Page_Init(object sender, EventArgs e)
        {
            try
            {
                // An invalid mailing throws before the save handler is attached, and the catch
                // below redirects away from the page.
                if (!Mailing.IsValid)
                {
                    throw welnoRen.Model.Common.ResourceException("ErrCannotRenameMailingNotValid");
                }
                _sb.SaveButton.Click += new EventHandler(this.SaveButton_Click);
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Common.RedirectDefaultError(ex);
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            _txtMailing.Focus();
            _sb.SaveButton.Attributes.Add("onclick", Common.SetJavascriptAlert(_txtMailing, Resource.GetString("MsgEnterMailingName"), "\\w", true));
            _sb.CancelButton.Attributes.Add("href", "javascript:history.back();");
        }

        #endregion WebForm Methods

        #region Event Handlers

        private void SaveButton_Click(object sender, EventArgs e)
        {
            try
            {
                string mailingName = Common.GetCurrentMailing().Name;
                // The mailing is looked up by its current name; the new name is the raw text box
                // value.
                Common.GetCurrentAccount().RenameMailing(mailingName, _txtMailing.Text);
                // Redirect ends the response with a ThreadAbortException, which the first catch
                // ignores so it is not treated as an error.
                Response.Redirect("default.aspx");
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Common.RedirectDefaultError(ex);
            }
        }

        #endregion Event Handlers
    }
}
