// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls): text boxes. TextBox shows a dummy text while
// it is empty; UriTextBox checks for an absolute address; BlockEnterTextBox is a hidden text box that stops a form
// from being sent when Enter is pressed in its only visible text box.
using System;
using System.Web.UI;

namespace ActivePlus.Web.Controls
{
    public class TextBox : System.Web.UI.WebControls.TextBox
    {
        // Shown as the placeholder of an empty box.
        public string DummyText
        {
            get { return (string)ViewState["DummyText"] ?? string.Empty; }
            set { ViewState["DummyText"] = value; }
        }

        // Added to the class of the box while it is empty and shows the dummy text.
        public string DummyCssClass
        {
            get { return (string)ViewState["DummyCssClass"] ?? string.Empty; }
            set { ViewState["DummyCssClass"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            string css = CssClass;
            if (DummyText.Length > 0)
            {
                writer.AddAttribute("placeholder", DummyText);
                if (Text.Length == 0 && DummyCssClass.Length > 0) CssClass = (css + " " + DummyCssClass).Trim();
            }
            base.AddAttributesToRender(writer);
            CssClass = css;
        }
    }

    public class UriTextBox : TextBox
    {
        // Throws a UriFormatException when the text is not an absolute address.
        public void Validate()
        {
            new Uri(Text.Trim(), UriKind.Absolute);
        }
    }

    public class BlockEnterTextBox : System.Web.UI.WebControls.TextBox
    {
        public BlockEnterTextBox()
        {
            Style["display"] = "none";
        }
    }
}
