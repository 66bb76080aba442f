// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.HtmlEncoder): a literal that writes its text
// HTML-encoded (as it is in PassThrough mode), optionally cut to a length, kept on one line, or with line breaks kept.
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ActivePlus.Web.Controls
{
    public class HtmlEncoder : Literal
    {
        // 0 means no limit; a longer text is cut and ends with "...".
        public int MaxLength
        {
            get { return (int?)ViewState["MaxLength"] ?? 0; }
            set { ViewState["MaxLength"] = value; }
        }

        public bool Wrap
        {
            get { return (bool?)ViewState["Wrap"] ?? true; }
            set { ViewState["Wrap"] = value; }
        }

        public bool EncodeCR
        {
            get { return (bool?)ViewState["EncodeCR"] ?? false; }
            set { ViewState["EncodeCR"] = value; }
        }

        // HTML-encodes the text; without wrap spaces become non-breaking, with encodeCR line breaks become <br />.
        public static string Enc(string text, bool wrap = false, bool encodeCR = false)
        {
            string s = HttpUtility.HtmlEncode(text ?? string.Empty);
            if (!wrap) s = s.Replace(" ", "&nbsp;");
            if (encodeCR) s = s.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "<br />");
            return s;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string text = Text ?? string.Empty;
            if (MaxLength > 0 && text.Length > MaxLength) text = text.Substring(0, MaxLength) + "...";
            writer.Write(Mode == LiteralMode.PassThrough ? text : Enc(text, Wrap, EncodeCR));
        }
    }
}
