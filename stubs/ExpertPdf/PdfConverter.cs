// Stand-in for the ExpertPdf HTML-to-PDF converter (ExpertPdf.HtmlToPdf.PdfConverter): a plain
// converter that writes the text of the HTML it is given, without tags, as a one-font A4 PDF.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace ExpertPdf.HtmlToPdf
{
    public class PdfDocumentOptions
    {
        public int TopMargin { get; set; }
        public int BottomMargin { get; set; }
    }

    public class PdfConverter
    {
        const int PageWidth = 595, PageHeight = 842, SideMargin = 40, FontSize = 10, Leading = 12, LineChars = 95;

        public bool ScriptsEnabled { get; set; }
        public bool ScriptsEnabledInImage { get; set; }
        public bool AvoidImageBreak { get; set; }
        public bool AvoidTextBreak { get; set; }
        public string LicenseKey { get; set; }
        public PdfDocumentOptions PdfDocumentOptions { get; } = new PdfDocumentOptions();

        // Images and styles are not drawn, so the base URL they would be fetched from is not used.
        public byte[] GetPdfBytesFromHtmlString(string html, string baseUrl)
        {
            return WritePdf(Paginate(Wrap(HtmlToText(html))));
        }

        static string HtmlToText(string html)
        {
            string s = Regex.Replace(html, @"<(script|style|head)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\s+", " ");
            s = Regex.Replace(s, @"<(br|/p|/div|/tr|/h\d|/li|/table)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<(/td|/th)\b[^>]*>", "  ", RegexOptions.IgnoreCase);
            // A tag ends at the first '>' outside its quoted attribute values.
            s = WebUtility.HtmlDecode(Regex.Replace(s, "<(?:[^>\"']|\"[^\"]*\"|'[^']*')*>", ""));
            return Regex.Replace(s, @"\n[ \t]*(\n[ \t]*)+", "\n\n").Trim();
        }

        static List<string> Wrap(string text)
        {
            var lines = new List<string>();
            foreach (string para in text.Split('\n'))
            {
                string line = para.Trim();
                while (line.Length > LineChars)
                {
                    int cut = line.LastIndexOf(' ', LineChars);
                    if (cut <= 0) cut = LineChars;
                    lines.Add(line.Substring(0, cut));
                    line = line.Substring(cut).TrimStart();
                }
                lines.Add(line);
            }
            return lines;
        }

        List<List<string>> Paginate(List<string> lines)
        {
            int perPage = Math.Max(1, (PageHeight - PdfDocumentOptions.TopMargin - PdfDocumentOptions.BottomMargin - 2 * SideMargin) / Leading);
            var pages = new List<List<string>>();
            for (int i = 0; i < lines.Count; i += perPage)
                pages.Add(lines.GetRange(i, Math.Min(perPage, lines.Count - i)));
            return pages;
        }

        byte[] WritePdf(List<List<string>> pages)
        {
            Encoding latin1 = Encoding.GetEncoding(28591);
            var objects = new List<string> { null, null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
            var kids = new StringBuilder();
            int top = PageHeight - SideMargin - PdfDocumentOptions.TopMargin - FontSize;
            foreach (List<string> page in pages)
            {
                var content = new StringBuilder();
                content.AppendFormat("BT /F1 {0} Tf {1} TL {2} {3} Td\n", FontSize, Leading, SideMargin, top);
                foreach (string line in page)
                    content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add(string.Format("<< /Length {0} >>\nstream\n{1}\nendstream", latin1.GetByteCount(content.ToString()), content));
                objects.Add(string.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>",
                    PageWidth, PageHeight, objects.Count));
                kids.AppendFormat("{0} 0 R ", objects.Count);
            }
            objects[0] = "<< /Type /Catalog /Pages 2 0 R >>";
            objects[1] = string.Format("<< /Type /Pages /Kids [{0}] /Count {1} >>", kids, pages.Count);

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(latin1.GetByteCount(pdf.ToString()));
                pdf.AppendFormat("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]);
            }
            int xref = latin1.GetByteCount(pdf.ToString());
            pdf.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1);
            foreach (int offset in offsets)
                pdf.AppendFormat("{0:D10} 00000 n \n", offset);
            pdf.AppendFormat("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Count + 1, xref);
            return latin1.GetBytes(pdf.ToString());
        }
    }
}
