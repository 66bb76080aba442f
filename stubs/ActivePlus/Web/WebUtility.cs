// Stand-in for the maker's ActivePlus library (ActivePlus.Web.WebUtility): file downloads and content types from file names.
using System.IO;
using System.Text;
using System.Web;

namespace ActivePlus.Web
{
    public static class WebUtility
    {
        // Sends the data as an attachment of the current response and ends the response. A content type already set
        // on the response is kept; otherwise it comes from the file name.
        public static void Download(byte[] data, string fileName)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.ClearContent();
            if (response.ContentType == "text/html") response.ContentType = MimeMapping.GetMimeMapping(fileName);
            response.AddHeader("Content-Disposition", "attachment; filename=\"" + GetDownloadFileName(fileName) + "\"");
            response.AddHeader("Content-Length", data.Length.ToString());
            response.BinaryWrite(data);
            response.Flush();
            // Nothing more of the page is sent, even where End does not stop it.
            response.SuppressContent = true;
            response.End();
        }

        public static void Download(Stream stream, string fileName)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            Download(ms.ToArray(), fileName);
        }

        // The content type for the file's extension, with the charset for text types; null for an unknown extension.
        public static ContentType GetContentType(string fileName, string charset)
        {
            string type = MimeMapping.GetMimeMapping(fileName ?? string.Empty);
            if (type == "application/octet-stream") return null;
            return new ContentType(type, type.StartsWith("text/") ? charset : null);
        }

        // The file name without folders, with characters that cannot stand in a file name or header replaced by '_'.
        public static string GetDownloadFileName(string fileName)
        {
            StringBuilder sb = new StringBuilder(Path.GetFileName((fileName ?? string.Empty).Replace('\\', '/')));
            for (int i = 0; i < sb.Length; i++)
                if (sb[i] < ' ' || "\\/:*?\"<>|;".IndexOf(sb[i]) >= 0) sb[i] = '_';
            return sb.ToString();
        }
    }
}
