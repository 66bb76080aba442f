// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.RollOverButton): a LinkButton showing an icon
// (changed under the mouse) beside its text. Given an "href" attribute it is a plain link to that address instead of
// a postback.
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ActivePlus.Web.Controls
{
    public class RollOverButton : LinkButton
    {
        public string ImageUrl
        {
            get { return (string)ViewState["ImageUrl"] ?? string.Empty; }
            set { ViewState["ImageUrl"] = value; }
        }

        // Shown while the mouse is over the button.
        public string RollOverImageUrl
        {
            get { return (string)ViewState["RollOverImageUrl"] ?? string.Empty; }
            set { ViewState["RollOverImageUrl"] = value; }
        }

        // Right puts the icon after the text.
        public HorizontalAlign ImageAlign
        {
            get { return (HorizontalAlign?)ViewState["ImageAlign"] ?? HorizontalAlign.Left; }
            set { ViewState["ImageAlign"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (Attributes["href"] == null)
            {
                base.AddAttributesToRender(writer);
                return;
            }
            if (ID != null) writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            if (ToolTip.Length > 0) writer.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
            if (OnClientClick.Length > 0)
                Attributes["onclick"] = OnClientClick + (Attributes["onclick"] == null ? string.Empty : ";" + Attributes["onclick"]);
            if (ControlStyleCreated) ControlStyle.AddAttributesToRender(writer, this);
            Attributes.AddAttributes(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (ImageAlign == HorizontalAlign.Right) RenderText(writer);
            if (ImageUrl.Length > 0)
            {
                string src = ResolveClientUrl(ImageUrl);
                writer.AddAttribute(HtmlTextWriterAttribute.Src, src);
                writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
                if (RollOverImageUrl.Length > 0)
                {
                    writer.AddAttribute("onmouseover", "this.src='" + Javascript.QuoteJScriptString(ResolveClientUrl(RollOverImageUrl), false) + "'");
                    writer.AddAttribute("onmouseout", "this.src='" + Javascript.QuoteJScriptString(src, false) + "'");
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
            if (ImageAlign != HorizontalAlign.Right) RenderText(writer);
            RenderChildren(writer);
        }

        void RenderText(HtmlTextWriter writer)
        {
            if (Text.Length == 0) return;
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.Write(HttpUtility.HtmlEncode(Text));
            writer.RenderEndTag();
        }
    }
}
