// Stand-in for the maker's ActivePlus library (ActivePlus.Text.StringUtility): the string helpers its callers use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ActivePlus.Text
{
    public static class StringUtility
    {
        // Escapes backslashes, the given quote and line breaks so the text fits in a script string literal.
        public static string Escape(this string s, string quote)
        {
            if (string.IsNullOrEmpty(s)) return s;
            s = s.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
            return string.IsNullOrEmpty(quote) ? s : s.Replace(quote, "\\" + quote);
        }

        // Splits on the separator, keeping separators that stand inside double quotes; empty parts are dropped.
        public static string[] SplitQ(this string s, string separator)
        {
            List<string> parts = new List<string>();
            StringBuilder part = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '"') quoted = !quoted;
                if (!quoted && string.CompareOrdinal(s, i, separator, 0, separator.Length) == 0)
                {
                    if (part.Length > 0) parts.Add(part.ToString());
                    part.Length = 0;
                    i += separator.Length - 1;
                }
                else part.Append(s[i]);
            }
            if (part.Length > 0) parts.Add(part.ToString());
            return parts.ToArray();
        }

        public static string ReplaceInsensitive(string s, string oldValue, string newValue)
        {
            if (string.IsNullOrEmpty(s) || string.IsNullOrEmpty(oldValue)) return s;
            StringBuilder sb = new StringBuilder();
            int start = 0, i;
            while ((i = s.IndexOf(oldValue, start, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                sb.Append(s, start, i - start).Append(newValue);
                start = i + oldValue.Length;
            }
            return sb.Append(s, start, s.Length - start).ToString();
        }

        // Decodes with the byte order mark if there is one, else as UTF-8 if the bytes are valid UTF-8, else as Latin-1.
        public static string GetDecodedString(byte[] data)
        {
            if (data == null) return null;
            foreach (Encoding e in new Encoding[] { new UTF32Encoding(false, true), Encoding.UTF8, Encoding.Unicode, Encoding.BigEndianUnicode })
            {
                byte[] bom = e.GetPreamble();
                if (data.Length >= bom.Length && data.Take(bom.Length).SequenceEqual(bom))
                    return e.GetString(data, bom.Length, data.Length - bom.Length);
            }
            try { return new UTF8Encoding(false, true).GetString(data); }
            catch (DecoderFallbackException) { return Encoding.GetEncoding(28591).GetString(data); }
        }

        // Upper-cases the first letter (lower-cases it when lower is set); the rest is kept.
        public static string ModifyFirstLetterCase(string s, bool lower)
        {
            if (string.IsNullOrEmpty(s)) return s;
            return (lower ? char.ToLower(s[0]) : char.ToUpper(s[0])) + s.Substring(1);
        }

        public static string Repeat(string s, int count)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; i++) sb.Append(s);
            return sb.ToString();
        }
    }
}
