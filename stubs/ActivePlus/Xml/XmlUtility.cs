// Stand-in for the maker's ActivePlus library (ActivePlus.Xml.XmlUtility): indents an XML document.
using System.IO;
using System.Xml;

namespace ActivePlus.Xml
{
    public static class XmlUtility
    {
        // Returns the document indented, in the encoding its declaration names (UTF-8 without one).
        public static byte[] Format(byte[] xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new MemoryStream(xml));
            MemoryStream result = new MemoryStream();
            doc.Save(result);
            return result.ToArray();
        }
    }
}
