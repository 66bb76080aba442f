/*
 * Help error page that data-binds on each load and exposes the raw id query value to its markup.
 */
using System;

namespace welnoRen.UI.Web.help {
	public class error:System.Web.UI.Page {
		protected void Page_Load(object sender, System.EventArgs e) {
			DataBind();
		}

		protected string HelpID {
			get {
				return Request.QueryString["id"];
			}
		}
	}
}
