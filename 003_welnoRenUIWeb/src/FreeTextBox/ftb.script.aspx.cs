/*
 * Code-behind for the script editor popup. Ok passes the textarea to the client returnString()
 * function. In edit mode the page emits script that fills the textarea with the script currently
 * selected in the editor. Pressing a key on Ok runs the same client call and then posts back.
 */
using System;
using System.Web;
using ActivePlus.Web;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web;
using welnoRen.UI.Web.Constants;
using System.Web.UI.WebControls;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web.FreeTextBox {
	public class ftb_script : ProjectPageBase {

		//controls on form
		protected welnoRen.UI.Web.Controls.TextArea			_txtScript;
		protected Literal					_ltlScript;
		protected welnoRen.UI.Web.Controls.OkButton		_btOk;
		protected welnoRen.UI.Web.Controls.CancelButton	_btCancel;

		//event handling methods
		protected bool EditMode { get { return Request.QueryString["insert"] != "1"; } }

		protected override void OnPreRender(EventArgs e) {
			// The element is looked up by the textarea's ClientID, which is only final at this
			// stage, so the script is built here.
			_btOk.Attributes["onclick"]		= string.Format("returnString(document.getElementById('{0}'));", _txtScript.ClientID);
			_btCancel.Attributes["onclick"]	= "window.close();";

			// When insert=1 the textarea stays empty. Otherwise it is filled with
			// ftb.getSelectedScript(true), or with an empty string when that returns null.
			if (EditMode) {
				_ltlScript.Text=Common.JavascriptEmbed(
				@"var script = ftb.getSelectedScript(true);
						document.getElementById('"+_txtScript.ClientID+@"').value = script != null ? script : '';"
				);
			}
			base.OnPreRender (e);
			_txtScript.Focus();
		}

		protected override void Render(System.Web.UI.HtmlTextWriter writer) {
			// This runs in Render, after OnPreRender has set onclick. The key-press script is that
			// client call followed by a postback reference.
			_btOk.Attributes["onkeypress"]	= string.Format(
				"rolloverServerControl_KeyPress(event,\"{0}\")",
				_btOk.Attributes["onclick"] + this.Page.ClientScript.GetPostBackEventReference(_btOk,string.Empty)
			);

			base.Render(writer);
		}
	}
}
