/*
 * Preview page that shows message data as plain text in a frame. On first load it redirects away
 * when the selected preview reports an error; postbacks rebind the page, and the pager's text box
 * gets focus before render.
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
	public class previewmime : ProjectPageBase
	{
		protected PreviewNavBar _oPvwNavBar;


		protected void Page_Init(Object sender, EventArgs e)
		{
			this.Load += new EventHandler(this.Page_OnLoad);

			if (!this.IsPostBack)
			{
				ProjectPreview oPerso = (ProjectPreview)ProjectItemManager.Current.Selected;
				
				if (oPerso.Error)
					Response.Redirect(oPerso.BuildUrl(null));
			}
		}


		private void Page_PreRender(Object sender, EventArgs e)
		{
			this._oPvwNavBar.Pager.PageTextBox.Focus();
		}


		private void Page_OnLoad(Object sender, EventArgs e)
		{
			if (this.IsPostBack)
				this.DataBind();
		}


		protected string FrameUrl
		{
			get
			{
				// Forwards the query-string value p unchanged to previewdata.aspx, which is asked
				// to serve it inline as mime.txt.
				return ProjectItemManager.BuildUrl("preview", "previewdata.aspx",
					"ctype", "text/plain",
					"cdispo", "inline",
					"filename", "mime.txt",
					"p", Request.QueryString["p"]);
			}
		}


	}
}
