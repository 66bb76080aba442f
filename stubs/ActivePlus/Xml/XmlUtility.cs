// Stand-in for the maker's ActivePlus library (ActivePlus.Xml.XmlUtility): indents an XML document.
using System.IO;
using System.Text;
using System.Xml;

namespace ActivePlus.Xml
{
    public static class XmlUtility
    {
        // Returns the document indented, in the encoding its declaration names (UTF-8 without one).
        // An element with no content stays <X></X>: no line break is put inside it.
        public static byte[] Format(byte[] xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new MemoryStream(xml));
            XmlDeclaration declaration = doc.FirstChild as XmlDeclaration;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = declaration != null && declaration.Encoding.Length > 0 ? Encoding.GetEncoding(declaration.Encoding) : Encoding.UTF8;
            MemoryStream result = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(result, settings))
                doc.Save(writer);
            return result.ToArray();
        }
    }
}
