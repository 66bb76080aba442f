/*
 * Shows "No" for a Value of 0, "Yes" for 1 and "Cond" for any other number, and an unset Value
 * reads as 1. The key is set before base.OnPreRender resolves it.
 */
using System;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls {
	public class YesNoCondLabel : HtmlEncoder {
		public YesNoCondLabel()
			: base() {
		}// YesNoCondLabel()

		public int Value {
			get {
				object oVal = ViewState["Value"];
				if(oVal != null) return (int)oVal;
				return 1;
			}// Get
			set {
				ViewState["Value"] = value;
			}// Set
		}// Value

		protected override void OnPreRender(EventArgs e) {
			switch(Value) {
				case 0: Resource = "No"; break;
				case 1: Resource = "Yes"; break;
				default: Resource = "Cond"; break;
			}
			base.OnPreRender(e);
		}// OnPreRender()
	}// YesNoCondLabel
}
