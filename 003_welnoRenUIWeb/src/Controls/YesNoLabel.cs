/*
 * Shows "NotAvailable" when Available is false, otherwise "Yes" or "No" from Value. An unset Value
 * reads as false and an unset Available as true, so a new label shows "No".
 */
using System;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls {
	public class YesNoLabel : HtmlEncoder {
		public YesNoLabel()
			: base() {
		}// YesNoLabel()

		public bool Value {
			get {
				object oVal = ViewState["Value"];
				return(oVal != null && (bool)oVal);
			}// Get
			set {
				ViewState["Value"] = value;
			}// Set
		}// Value

		public bool Available {
			get {
				object oVal = ViewState["Available"];
				return(oVal == null || (bool)oVal);
			}// Get
			set {
				ViewState["Available"] = value;
			}// Set
		}// Available

		protected override void OnPreRender(EventArgs e) {
			if(!Available) Resource = "NotAvailable";
			else Resource = Value ? "Yes" : "No";
			base.OnPreRender(e);
		}// OnPreRender()
	}// YesNoLabel
}
