// Stand-in for the maker's ActivePlus library (ActivePlus.Web.HtmlParsing.HtmlMark): one tag found by HtmlDocument,
// with its place in the text and its attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ActivePlus.Web.HtmlParsing
{
    public class HtmlMark : ICloneable
    {
        internal List<DictionaryEntry> Attributes = new List<DictionaryEntry>();

        // Offset of the '<' and length up to and including the '>'.
        public int Offset { get; internal set; }
        public int Length { get; internal set; }

        // The attribute's name and value (name matched without regard to case); a missing attribute has a null Value.
        public DictionaryEntry GetAttribute(string name)
        {
            foreach (DictionaryEntry a in Attributes)
                if (string.Equals((string)a.Key, name, StringComparison.OrdinalIgnoreCase)) return a;
            return new DictionaryEntry(name, null);
        }

        public object Clone()
        {
            HtmlMark m = (HtmlMark)MemberwiseClone();
            m.Attributes = new List<DictionaryEntry>(Attributes);
            return m;
        }
    }
}
