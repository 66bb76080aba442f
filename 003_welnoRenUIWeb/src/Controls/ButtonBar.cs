/*
 * Renders its child controls as a list with class "bb", putting each web control or whitespace
 * control in its own list item; other child controls are not rendered.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using ActivePlus.Web.Controls;

namespace welnoRen.UI.Web.Controls {
	public class ButtonBar:HtmlUl {
		protected override void Render(HtmlTextWriter writer) {
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "bb");
			writer.RenderBeginTag("ul");
			foreach (Control ctl in Controls) {
				if (ctl is WebControl || ctl is HtmlWhitespace) {
					writer.RenderBeginTag("li");
					ctl.RenderControl(writer);
					writer.RenderEndTag();
				}
			}
			writer.RenderEndTag();
		}
	}
}
