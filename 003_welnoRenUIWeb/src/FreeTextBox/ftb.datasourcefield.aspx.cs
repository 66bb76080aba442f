/*
 * Code-behind for an editor dialog that inserts a data field into the script. Columns lists the
 * available fields: the columns of the mailing's first receivers list, followed by fixed recipient
 * fields. The listed fields, the default textbox and the buttons are tied to client-side functions
 * that build and return the script. The Ok button's key-press handler is built in Render from the
 * onclick script that data binding assigns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using welnoRen.UI.Web;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using System.Web.UI.WebControls;

namespace welnoRen.UI.Web.FreeTextBox {
	public class ftb_datasourcefield : ProjectPageBase {

		//controls on form
		protected ListBox										_lstFields;
		protected System.Web.UI.WebControls.TextBox				_txtDefault;
		protected welnoRen.UI.Web.Controls.TextArea				_txtScript;
		protected welnoRen.UI.Web.Controls.OkButton				_btOk;
		protected welnoRen.UI.Web.Controls.CancelButton			_btCancel;

		//properties
		protected IList<DictionaryEntry> Columns {
			// Each query column becomes a pair of a braced key and a quoted value. A column named
			// Age yields key "{Age}" and value "\"Age\"".
			get {
				IList<DictionaryEntry> arCol=new List<DictionaryEntry>();
				try {
					// Any failure here triggers the catch below: an empty receiver collection, a
					// first receiver that is not a ReceiversList, or an error in the query lookup.
					welnoRen.Model.Data.QueryInfo list = Mailing.DatabaseManager.GetQueryInfo(((ReceiversList) Mailing.Receivers[0]));
					foreach (string sName in list.Columns.GetNames()) {
						arCol.Add(
							new DictionaryEntry("{" + sName + "}", "\"" + sName + "\"")
						);
					}
				} catch (Exception) {
					// Replacing the list throws away any columns already added. As a result,
					// either all query columns appear or none of them do.
					arCol=new List<DictionaryEntry>(0);
				}
				// The fixed recipient fields are added whether or not the query lookup succeeded.
				arCol.Add(new DictionaryEntry("Email", "Email"));
				arCol.Add(new DictionaryEntry("EmailAddress", "EmailAddress"));
				arCol.Add(new DictionaryEntry("LastName", "LastName"));
				arCol.Add(new DictionaryEntry("FirstName", "FirstName"));
				arCol.Add(new DictionaryEntry("FullName", "FullName"));
				// The Sms field is offered only when the server license enables it.
				if (WelnorenServer.License.Sms) {
					arCol.Add(new DictionaryEntry("Sms", "Sms"));
				}
				return arCol;
			}
		}
		/// <summary>
		/// True unless the query string has insert=1, so a missing parameter also means edit mode.
		/// </summary>
		protected bool EditMode { get { return Request.QueryString["insert"] != "1"; } }

		//event handling methods
		protected override void OnDataBinding(EventArgs e) {
			// The client handlers are assigned during data binding. If the page is never
			// data-bound, these attributes stay unset.
			_lstFields.Attributes["onchange"]	= "updateScriptEdit();";
			_txtDefault.Attributes["onchange"]	= "updateScriptEdit();";
			_btOk.Attributes["onclick"]			= "saveScriptAndExit();";
			_btCancel.Attributes["onclick"]		= "window.close();";

			base.OnDataBinding (e);
		}

		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender (e);
			_lstFields.Focus();
		}

		protected override void Render(System.Web.UI.HtmlTextWriter writer) {
			// The script is built at render time so that it reads the onclick value set during
			// data binding. It appends a postback call, so pressing a key on the button runs the
			// save script and then posts back.
			_btOk.Attributes["onkeypress"] = string.Format(
				"rolloverServerControl_KeyPress(event,\"{0}\")",
				_btOk.Attributes["onclick"] + this.Page.ClientScript.GetPostBackEventReference(_btOk,string.Empty)
			);

			base.Render(writer);
		}
	}
}
