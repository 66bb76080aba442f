// Stand-in for the welnoRen mail engine: a MIME message or part read from its bytes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace welnoRenClient
{
    internal sealed class MimeEntity : IMilMessage
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private readonly byte[] _source;
        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        private readonly string _body;
        private readonly List<MimeEntity> _parts;
        private readonly string _name;

        /// <summary>
        /// The mailing whose preview this message is, if it is one.
        /// </summary>
        internal string MailingId;

        /// <param name="path">Position of the part, empty for the message itself.</param>
        internal MimeEntity(byte[] source, string path)
        {
            _source = source;
            string text = Latin1.GetString(source);
            Match end = Regex.Match(text, @"\r?\n\r?\n");
            string head = end.Success ? text.Substring(0, end.Index) : text;
            _body = end.Success ? text.Substring(end.Index + end.Length) : string.Empty;
            foreach (string line in Regex.Split(Regex.Replace(head, @"\r?\n[ \t]+", " "), @"\r?\n"))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    _headers.Add(new KeyValuePair<string, string>(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim()));
            }

            string boundary = Parameter(ContentType, "boundary");
            if (ContentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && boundary != null)
            {
                string[] pieces = Regex.Split(_body, @"(?:^|\r?\n)--" + Regex.Escape(boundary));
                _parts = pieces.Skip(1).TakeWhile(p => !p.StartsWith("--")).Select((p, i) =>
                    new MimeEntity(Latin1.GetBytes(Regex.Replace(p, @"^[ \t]*\r?\n", string.Empty)), (path.Length == 0 ? string.Empty : path + ".") + (i + 1))).ToList();
            }
            _name = GetHeader("Content-Description") ?? Parameter(GetHeader("Content-Disposition"), "filename") ?? Parameter(ContentType, "name") ?? (path.Length == 0 ? "1" : path);
        }

        public string Name => _name;

        public string ContentType => GetHeader("Content-Type") ?? "text/plain";

        public bool Attachment
        {
            get
            {
                string disposition = GetHeader("Content-Disposition") ?? string.Empty;
                return disposition.StartsWith("attachment", StringComparison.OrdinalIgnoreCase) || Parameter(ContentType, "name") != null;
            }
        }

        public bool MultiPart => _parts != null;

        public int PartCount => _parts == null ? 0 : _parts.Count;

        public IMilMessage GetPart(int index)
        {
            return _parts[index];
        }

        /// <summary>
        /// The first header of that name, with its encoded words decoded; null when absent.
        /// </summary>
        public string GetHeader(string name)
        {
            foreach (KeyValuePair<string, string> header in _headers)
                if (string.Equals(header.Key, name, StringComparison.OrdinalIgnoreCase))
                    return Regex.Replace(header.Value, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", DecodeWord);
            return null;
        }

        public object Source => _source;

        public object GetData()
        {
            string encoding = (GetHeader("Content-Transfer-Encoding") ?? string.Empty).ToLowerInvariant();
            if (encoding == "base64")
                return Convert.FromBase64String(Regex.Replace(_body, @"\s", string.Empty));
            if (encoding == "quoted-printable")
                return QuotedPrintable(Regex.Replace(_body, @"=\r?\n", string.Empty));
            return Latin1.GetBytes(_body);
        }

        internal static string Parameter(string header, string name)
        {
            if (header == null)
                return null;
            Match match = Regex.Match(header, @"(?:^|;)\s*" + name + @"\s*=\s*(?:""([^""]*)""|([^;\s]*))", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value + match.Groups[2].Value : null;
        }

        private static byte[] QuotedPrintable(string text)
        {
            List<byte> bytes = new List<byte>(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '=' && i + 2 < text.Length && Uri.IsHexDigit(text[i + 1]) && Uri.IsHexDigit(text[i + 2]))
                {
                    bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    bytes.Add((byte) text[i]);
            }
            return bytes.ToArray();
        }

        private static string DecodeWord(Match word)
        {
            Encoding encoding;
            try
            {
                encoding = Encoding.GetEncoding(word.Groups[1].Value);
            }
            catch (ArgumentException)
            {
                return word.Value;
            }
            string text = word.Groups[3].Value;
            byte[] bytes = char.ToUpperInvariant(word.Groups[2].Value[0]) == 'B'
                ? Convert.FromBase64String(text)
                : QuotedPrintable(text.Replace('_', ' '));
            return encoding.GetString(bytes);
        }
    }
}
