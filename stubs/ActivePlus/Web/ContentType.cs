// Stand-in for the maker's ActivePlus library (ActivePlus.Web.ContentType): a MIME Content-Type value, its type and charset.
using System;

namespace ActivePlus.Web
{
    public enum ContentTypeType
    {
        Undefined,
        Text,
        Image,
        Audio,
        Video,
        Application,
        Message,
        Multipart
    }

    public class ContentType
    {
        // Parses "type/subtype; charset=value; ..."; other parameters are not kept.
        public ContentType(string value)
        {
            string[] parts = (value ?? string.Empty).Split(';');
            Type = parts[0].Trim();
            for (int i = 1; i < parts.Length; i++)
            {
                string[] pair = parts[i].Split(new char[] { '=' }, 2);
                if (pair.Length == 2 && string.Equals(pair[0].Trim(), "charset", StringComparison.OrdinalIgnoreCase))
                    Charset = pair[1].Trim().Trim('"');
            }
        }

        public ContentType(string type, string charset)
        {
            Type = (type ?? string.Empty).Trim();
            Charset = charset;
        }

        public string Type { get; private set; }

        // Null when the value has no charset parameter.
        public string Charset { get; private set; }

        // The top-level media type, Undefined when it is missing or unknown.
        public ContentTypeType GetContentType()
        {
            int slash = Type.IndexOf('/');
            ContentTypeType t;
            if (slash > 0 && Enum.TryParse(Type.Substring(0, slash), true, out t)) return t;
            return ContentTypeType.Undefined;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Charset) ? Type : Type + "; charset=" + Charset;
        }
    }
}
