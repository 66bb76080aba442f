/*
 * Error page for an iframe; its Message property shows the URL-decoded msg query-string value, and
 * the page is bound on the first request only.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ActivePlus.Text;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;

namespace welnoRen.UI.Web {
    public partial class iframeerror : WelnorenWebClientPage {
        protected System.Web.UI.HtmlControls.HtmlForm frm;
        protected HtmlEncoder HtmlEncoder1;

        protected void Page_Load(object sender, EventArgs e) {
            if (!IsPostBack) {
                Page.DataBind();
            }
        }

        /// <summary>
        /// Null when the query string has no msg parameter.
        /// </summary>
        protected string Message {
            get { return HttpUtility.UrlDecode(HttpContext.Current.Request.QueryString["msg"]); }
        }
    }
    
}
