// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls): plain HTML elements as web controls, and
// HtmlWhitespace, which writes a space, a line break or a new line.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ActivePlus.Web.Controls
{
    [ParseChildren(false), PersistChildren(true)]
    public class HtmlDiv : WebControl
    {
        public HtmlDiv() : base(HtmlTextWriterTag.Div) { }
    }

    public class HtmlSpan : WebControl
    {
        public HtmlSpan() : base(HtmlTextWriterTag.Span) { }
    }

    public class HtmlBr : WebControl
    {
        public HtmlBr() : base(HtmlTextWriterTag.Br) { }
    }

    // Each child becomes one list item.
    public class HtmlUl : WebControl
    {
        public HtmlUl() : base(HtmlTextWriterTag.Ul) { }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (Control c in Controls)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                c.RenderControl(writer);
                writer.RenderEndTag();
            }
        }
    }

    public enum WhitespaceType
    {
        NonBreaking,
        LineBreak,
        NewLine
    }

    public class HtmlWhitespace : Control
    {
        public HtmlWhitespace() : this(WhitespaceType.NonBreaking) { }

        public HtmlWhitespace(WhitespaceType type)
        {
            Type = type;
        }

        public WhitespaceType Type { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(Type == WhitespaceType.LineBreak ? "<br />" : Type == WhitespaceType.NewLine ? "\n" : "&nbsp;");
        }
    }
}
