/*
 * A header for form properties with the "optinoptout.form" help page; its icon depends on whether
 * the current browser is Internet Explorer.
 */
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls {
	public class HeaderFormProperties : Header {
		public HeaderFormProperties()
			: base() {
			Resource = "FormProperties";
			if(Common.CurrentBrowserIsIE()) Icon = Image.FileHtmlInternetExplorerIcon;
			else Icon = Image.FileHtmlFirefoxIcon;
			HelpID = "optinoptout.form";
		}// HeaderFormProperties()
	}// HeaderFormProperties
}
