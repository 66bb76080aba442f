// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Javascript): helpers that build client script.
using System.Text;
using System.Web.UI;

namespace ActivePlus.Web
{
    public static class Javascript
    {
        public static string EmbedInPage(string script)
        {
            return "<script type=\"text/javascript\">\n//<![CDATA[\n" + script + "\n//]]>\n</script>";
        }

        // Adds the script after what the attribute already holds, separated by ';'.
        public static void AppendToAttribute(IAttributeAccessor control, string attribute, string script)
        {
            string current = control.GetAttribute(attribute);
            if (!string.IsNullOrEmpty(current) && !current.TrimEnd().EndsWith(";")) current += ";";
            control.SetAttribute(attribute, current + script);
        }

        // Escapes the text for a quoted script string (the quotes are not added); forUrl also escapes '%'.
        public static string QuoteJScriptString(string s, bool forUrl)
        {
            if (s == null) return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '%': sb.Append(forUrl ? "%25" : "%"); break;
                    case '<': sb.Append("\\x3c"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        // A window.open call for a centred popup of the given size.
        public static string GetPopupOpen(string url, int width, int height)
        {
            return string.Format("window.open('{0}','_blank','width={1},height={2},left='+((screen.width-{1})/2)+',top='+((screen.height-{2})/2)+',resizable=yes,scrollbars=yes,status=no')",
                QuoteJScriptString(url, false), width, height);
        }
    }
}
