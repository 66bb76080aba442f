/*
 * Code-behind for the link dialog. All of its behaviour is client-side script wired up in
 * OnPreRender. Ok inserts the link and closes the popup only if insertLink() succeeds. Changes to
 * the protocol, the address or the tracking checkbox call setTxtTrkActivation(). A startup script
 * synchronizes the protocol list with the address field when the page opens.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web.FreeTextBox {
	public class ftb_link : ProjectPageBase {

		//controls on form
		protected InternetProtocolsDropDownList	_ddlProto;
		protected TextBox						txtHref;
		protected CheckBox						chkTracked;
		protected welnoRen.UI.Web.Controls.HtmlEncoder	HtmlEncoder1;
		protected TextBox						txtTrkId;
		protected welnoRen.UI.Web.Controls.Note	Note1;
		protected welnoRen.UI.Web.Controls.OkButton		_btOk;
		protected welnoRen.UI.Web.Controls.CancelButton	_btCancel;
		protected const string TrackAttribute="track", NoTrackAttributeValue="no";

		//property overrides
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender (e);
			_ddlProto.Focus();
			// The popup closes only when insertLink() returns a truthy value.
			_btOk.Attributes["onclick"]		= "if(insertLink()) closePopup();";
			_btCancel.Attributes["onclick"]	= "closePopup();";

			string sCallUpdate=string.Format(
				"setTxtTrkActivation();"
			);
			// The call is appended to the existing handlers, so any script the controls already
			// carry still runs.
			Javascript.AppendToAttribute(_ddlProto,"onblur",sCallUpdate);
			Javascript.AppendToAttribute(txtHref,"onchange",sCallUpdate);
			Javascript.AppendToAttribute(chkTracked,"onchange",sCallUpdate);

			// Passes the client ids of the protocol list and the address box. For ids "p1" and
			// "h1" it produces
			// InternetProtocolsDropDownList_UpdateListBox(document.getElementById('p1'),
			// document.getElementById('h1')).
			string sInitUpdate=string.Format(
				"InternetProtocolsDropDownList_UpdateListBox(document.getElementById('{0}'), document.getElementById('{1}'));",
				_ddlProto.ClientID, txtHref.ClientID
			);

			// The startup script calls load(), then the protocol sync, then setTxtTrkActivation(),
			// in that order.
			this.Page.ClientScript.RegisterStartupScript(
				typeof(ftb_link),"init",
				Javascript.EmbedInPage(
					string.Format("document.body.onload = load();{0}{1};",sInitUpdate,sCallUpdate)
				)
			);
		}
	}
}
