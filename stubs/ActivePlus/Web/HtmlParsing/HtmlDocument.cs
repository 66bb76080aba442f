// Stand-in for the maker's ActivePlus library (ActivePlus.Web.HtmlParsing.HtmlDocument): a small tag scanner over an
// HTML text, enough to find tags by name and read the charset the page declares.
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace ActivePlus.Web.HtmlParsing
{
    public class HtmlDocument
    {
        static readonly Regex Tag = new Regex(@"<!--.*?-->|<(?<name>[A-Za-z][\w:-]*)(?<attrs>(?:[^>""']|""[^""]*""|'[^']*')*)>", RegexOptions.Singleline);
        static readonly Regex Attribute = new Regex(@"(?<name>[^\s=/""']+)(?:\s*=\s*(?:""(?<value>[^""]*)""|'(?<value>[^']*)'|(?<value>[^\s>]+)))?");

        readonly string _html;

        public HtmlDocument(string html)
        {
            _html = html ?? string.Empty;
        }

        // Finds the next tag with the given name (any case) after the mark and fills the mark with it; false when there is none.
        public bool GetNextTag(ref HtmlMark mark, string tagName)
        {
            for (Match m = Tag.Match(_html, mark.Offset + mark.Length); m.Success; m = m.NextMatch())
            {
                if (!string.Equals(m.Groups["name"].Value, tagName, StringComparison.OrdinalIgnoreCase)) continue;
                mark.Offset = m.Index;
                mark.Length = m.Length;
                mark.Attributes.Clear();
                foreach (Match a in Attribute.Matches(m.Groups["attrs"].Value))
                    mark.Attributes.Add(new DictionaryEntry(a.Groups["name"].Value, System.Web.HttpUtility.HtmlDecode(a.Groups["value"].Value)));
                return true;
            }
            return false;
        }

        // The charset of <meta charset="..."> or of <meta http-equiv="Content-Type" content="...; charset=...">; null if none.
        public string GetCharset()
        {
            HtmlMark m = new HtmlMark();
            while (GetNextTag(ref m, "meta"))
            {
                string charset = (string)m.GetAttribute("charset").Value;
                if (string.IsNullOrEmpty(charset) && string.Equals((string)m.GetAttribute("http-equiv").Value, "content-type", StringComparison.OrdinalIgnoreCase))
                    charset = new ContentType((string)m.GetAttribute("content").Value).Charset;
                if (!string.IsNullOrEmpty(charset)) return charset.Trim();
            }
            return null;
        }
    }
}
