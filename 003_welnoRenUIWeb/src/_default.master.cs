/*
 * Master page with a center content placeholder that data-binds itself on the first request only;
 * the thread abort from a redirect is let through, and other exceptions go to
 * Common.RedirectDefaultError.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace welnoRen.UI.Web {
    public partial class _default_master : System.Web.UI.MasterPage {
        protected System.Web.UI.WebControls.ContentPlaceHolder _plhCenter;

        protected void Page_Load(object sender, System.EventArgs e) {
            try {
                if (!IsPostBack) {
                    DataBind();
                }
            } catch (System.Threading.ThreadAbortException) {
            } catch (Exception ex) {
                Common.RedirectDefaultError(ex);
            }
        }
    }
}
