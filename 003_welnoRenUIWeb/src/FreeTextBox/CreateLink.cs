/*
 * A link button that is enabled on the client only while the editor's CreateLinkEnabled check
 * returns true.
 */
namespace welnoRen.UI.Web.FreeTextBox {
	public class CreateLink : FreeTextBoxControls.CreateLink {
		public CreateLink() {
			EnabledScriptBlock = "this.disabled = !this.ftb.CreateLinkEnabled();";
		}// CreateLink()
	}// CreateLink
}
