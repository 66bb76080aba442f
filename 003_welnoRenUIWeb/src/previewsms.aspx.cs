/*
 * Preview page for an SMS message that binds its data once, during Init on the first request, and
 * opts out of themes because EnableTheming is overridden to always return false.
 */
#region "Using"
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web;
#endregion

namespace welnoRen.UI.Web
{
	public class previewsms : ProjectPageBase
	{


		protected void Page_Init(Object sender, EventArgs e)
		{
			if (!this.IsPostBack)
				this.DataBind();
		}


	    public override bool EnableTheming
	    {
	        get
	        {
	            return false;
	        }
	    }
	}
}
