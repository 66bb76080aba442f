/*
 * Loads the known charsets from charsets.xml in the server's bin directory the first time Charsets
 * is read, and keeps them keyed by code page for the life of the manager. The lookup methods then
 * map a charset name or a code page to an entry. When nothing matches, they fall back to the
 * current culture's ANSI code page or to whichever charset the dictionary yields first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Threading;
using welnoRen.Resources;
using System.Collections.Generic;

namespace welnoRen.Model
{
    public sealed class CharsetManager
    {
        private const string CharsetsElement = "charsets";

        private IDictionary<int, Charset> _charsets;

        public IDictionary<int, Charset> Charsets
        {
            get
            {
                // The file is loaded only once. A missing file throws from GetFile, and a document
                // without a "charsets" root leaves the dictionary empty.
                if (_charsets == null)
                {
                    FileInfo file = GetFile();

                    Debug.Assert(file != null);

                    XmlDocument doc = new XmlDocument();
                    doc.Load(file.FullName);

                    XmlNode root = doc.SelectSingleNode(CharsetsElement);

                    _charsets = new Dictionary<int, Charset>();
                    if (root != null)
                    {
                        foreach (XmlElement element in root.ChildNodes)
                        {
                            Charset charset = new Charset(element);
                            // Add throws ArgumentException when two entries share a code page.
                            _charsets.Add(charset.CodePage, charset);
                        }
                    }
                }
                return _charsets;
            }
        }

        public int GetCodePageFromCharset(string name)
        {
            foreach (Charset charset in this.Charsets.Values)
            {
                // Names are compared ignoring case, in the dictionary's enumeration order.
                if (String.Compare(name, charset.Name, true) == 0)
                    return charset.CodePage;
            }
            // With no matching name, the current culture's ANSI code page is returned.
            return Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage;
        }

        public Charset GetDefaultCharset()
        {
            return this.GetCharsetFromCodePage(System.Text.Encoding.Default.CodePage);
        }

        public Charset GetCharsetFromCodePage(int codePage)
        {
            if (this.Charsets.ContainsKey(codePage))
                return this.Charsets[codePage];

            // With no exact match, the first entry the dictionary enumerates is returned; the
            // result is null only when no charsets were loaded.
            foreach (Charset charset in this.Charsets.Values)
            {
                return charset;
            }

            return null;
        }

        private static FileInfo GetFile()
        {
            FileInfo fileInfo = new FileInfo(Path.Combine(Server.BinDirectory, "charsets.xml"));
            if (!fileInfo.Exists)
                throw Common.ResourceException("ErrFileNotFoundCriticalFmt", new object[] { fileInfo.FullName });
            return fileInfo;
        }
    }
}
