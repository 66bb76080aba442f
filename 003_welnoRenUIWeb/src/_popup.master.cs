/*
 * Popup master page whose constructor hooks its Load handler, which data-binds the whole page on
 * every request, postbacks included; a redirect's thread abort is let through and other exceptions
 * go to Common.RedirectDefaultError.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using welnoRen.Resources;

namespace welnoRen.UI.Web
{
    public partial class _popup : System.Web.UI.MasterPage {
        protected System.Web.UI.HtmlControls.HtmlForm frm;

        protected System.Web.UI.WebControls.ContentPlaceHolder _plhCenter;

        public _popup() {
            Load += new EventHandler(_popup_Load);
        }

        protected void _popup_Load(object sender, System.EventArgs e) {
            try {
                Page.DataBind();
            } catch (System.Threading.ThreadAbortException) {
            } catch (Exception ex) {
                Common.RedirectDefaultError(ex);
            }

        }
	}
}
