/*
 * A header whose caption comes from the "General" resource and whose icon is the properties icon.
 */
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls {
	public class HeaderProperties : Header {
		public HeaderProperties()
			: base() {
			Resource = "General";
			Icon = Image.PropertiesIcon;
		}// HeaderProperties()
	}// HeaderProperties
}
