/*
 * A header whose caption comes from the "ContentDispositionHeader" resource and whose icon is the
 * inline icon.
 */
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls {
	public class HeaderContentDisposition:Header {
		public HeaderContentDisposition()
			: base() {
			Resource = "ContentDispositionHeader";
			Icon = Image.InlineIcon;
		}// HeaderContentDisposition()
	}// HeaderContentDisposition
}
