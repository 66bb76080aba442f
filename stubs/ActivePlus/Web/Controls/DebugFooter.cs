// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.DebugFooter): when the site runs with debugging
// on, a footer telling how long the server took to build the page; otherwise nothing.
using System;
using System.Web.UI;

namespace ActivePlus.Web.Controls
{
    public class DebugFooter : Control
    {
        protected override void Render(HtmlTextWriter writer)
        {
            if (Context == null || !Context.IsDebuggingEnabled) return;
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "debugFooter");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.Write("Page built in {0:N0} ms", (DateTime.Now - Context.Timestamp).TotalMilliseconds);
            writer.RenderEndTag();
        }
    }
}
