/*
 * A header for opt-in and opt-out settings with the redirect message icon and the
 * "optinoptout.general" help page.
 */
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls {
	public class HeaderOptInOptOut : Header {
		public HeaderOptInOptOut()
			: base() {
			Resource = "OptInOptOut";
			Icon = Image.RedirectMessageIcon;
            HelpID = "optinoptout.general";
		}// HeaderOptInOptOut()
	}// HeaderOptInOptOut
}
