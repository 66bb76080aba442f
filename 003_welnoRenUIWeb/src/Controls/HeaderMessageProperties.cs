/*
 * A header whose caption comes from the "MessageProperties" resource and whose icon is the message
 * icon.
 */
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls {
	public class HeaderMessageProperties : Header {
		public HeaderMessageProperties()
			: base() {
			Resource = "MessageProperties";
			Icon = Image.MessageIcon;
		}// HeaderMessageProperties()
	}// HeaderMessageProperties
}
