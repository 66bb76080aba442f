/*
 * Code-behind for the table dialog. It only registers a startup script that calls the client
 * load() function, doing so in PreRenderComplete after controls have finished prerendering.
 */
using System;
using System.Web;
using System.Web.Security;
using welnoRen.UI.Web;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Constants;
using ActivePlus.Web;
using welnoRen.Resources;

namespace welnoRen.UI.Web.FreeTextBox {
	public class ftb_table : ProjectPageBase {
		protected welnoRen.UI.Web.Controls.OkButton		_btOk;
		protected welnoRen.UI.Web.Controls.CancelButton	_btCancel;

		protected override void OnPreRenderComplete(EventArgs e) {
			base.OnPreRenderComplete (e);
			this.Page.ClientScript.RegisterStartupScript(
				typeof(ftb_table), "init",
				Javascript.EmbedInPage("load();")
			);
		}
	}
}
