/*
 * A header whose caption comes from the "Options" resource and whose icon is the options icon.
 */
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls {
	public class HeaderOptions : Header {
		public HeaderOptions()
			: base() {
			Resource = "Options";
			Icon = Image.OptionsIcon;
		}// HeaderOptions()
	}// HeaderOptions
}
