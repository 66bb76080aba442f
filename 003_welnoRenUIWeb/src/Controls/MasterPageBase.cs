/*
 * Master page base that data-binds the whole page on its first request but not on postbacks. Any
 * failure except a ThreadAbortException is sent to the error page through Common.RedirectError(ex,
 * true).
 */
using System;

using Common = welnoRen.UI.Web.Common;

namespace welnoRen.UI.Web.Controls
{
	public class MasterPageBase : System.Web.UI.MasterPage    
    {
        
        protected void Page_Load(Object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                    Page.DataBind();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Common.RedirectError(ex, true);
            }
         }
	}
}
