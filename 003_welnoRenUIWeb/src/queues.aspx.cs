/*
 * Queue status page whose folder list, a repeater inside an update panel, is rebound and pushed to
 * the client when the render panel changes state, and on postbacks while that panel's timer is on.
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
using welnoRen.Model;
#endregion

namespace welnoRen.UI.Web
{
	public class queues : ProjectPageBase
	{
		protected RenderMailerPanel RenderMailerPanel;
		 protected UpdatePanel FoldersPanel;
		protected Repeater rpt;


		protected void Page_PreRender(Object sender, EventArgs e)
		{
			if (this.IsPostBack && this.RenderMailerPanel.TimerEnabled)
				this.RefreshPanel();
		}


		protected void RenderMailerPanel_StateChanged(Object sender, EventArgs e)
		{
			this.RefreshPanel();
		}


		protected void rpt_ItemCreated(Object sender, RepeaterItemEventArgs e)
		{
			ListItemType type = e.Item.ItemType;

			if (type == ListItemType.Item || type == ListItemType.AlternatingItem)
			{
				HtmlControl tr = e.Item.FindControl("trFolder") as HtmlControl;

				// Even rows get the rptitem class and odd rows rptaltitem, so index 0 is rptitem
				// and index 1 is rptaltitem.
				if (tr != null)
					tr.Attributes["class"] = (e.Item.ItemIndex % 2 == 0) ? "rptitem" : "rptaltitem";
			}
		}


		// -- Other members --


		private void RefreshPanel()
		{
			// Update sends the refreshed repeater in the panel's partial response.
			rpt.DataBind();
			FoldersPanel.Update();
		}


	}
}
