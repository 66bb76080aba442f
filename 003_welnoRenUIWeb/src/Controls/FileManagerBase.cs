/*
 * Base page for file manager pages that carries the current folder across redirects and postbacks.
 * KeepBrowser puts the folder into session; the next page's OnInit takes it and removes the key,
 * and that page's postbacks keep it in view state.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using welnoRen.Model.Data;
using welnoRen.Services.Interface;
using welnoRen.Model;

namespace welnoRen.UI.Web.Controls
{
    public class FileManagerBase : ProjectPageBase
    {
        public const string FolderKey = "CurrentFolder";

        private String _sFolder;

        #region Events
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            _sFolder = (String)Session[FolderKey];

            // Removing the key means only the request right after KeepBrowser sees the saved
            // folder; with no entry the folder stays null.
            Session.Remove(FolderKey);
        }

        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                Hashtable oState = (Hashtable)savedState;
                base.LoadViewState(oState["base"]);

                _sFolder = (String)oState[FolderKey];
            }
        }


        protected override object SaveViewState()
        {
            return new Hashtable { ["base"] = base.SaveViewState(), [FolderKey] = CurrentFolder };
        }
        #endregion

        #region Methods
        protected String CurrentFolder
        {
            get { return _sFolder; }
            set { _sFolder = value; }
        }

        protected void KeepBrowser()
        {
            Session[FolderKey] = CurrentFolder;
        }

        protected void KeepBrowserAndRedirectError(Exception ex)
        {
            // The folder is saved before the error redirect, so it is still available to the page
            // loaded next.
            KeepBrowser();
            Common.RedirectError(ex);
        }

        protected void KeepBrowserAndRedirect(String page, params String[] addParams)
        {
            KeepBrowser();
            ProjectItem selected = ProjectItemManager.Current.Selected;
            // Any addParams are passed on to BuildUrl together with the page, built against the
            // selected project item.
            Response.Redirect(selected.BuildUrl(page, true, addParams));
        }
        #endregion
    }
}
