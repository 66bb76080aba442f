// Stand-in for COM ADO: the engine's welnoRenConnector with Data Source=soap calls the SOAP method
// that the connection string names (Soap Url, Soap Namespace, Soap Method, Soap Parameters "name=value;
// ...", User ID and Password for HTTP Basic authentication) and reads the SqlRowSet element of the
// answer: its child elements are the rows.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ADODB
{
    internal static class SoapSource
    {
        internal static XElement Rows(string url, string ns, string method, string parameters, string user, string password)
        {
            XNamespace env = "http://schemas.xmlsoap.org/soap/envelope/", name = ns;
            XElement call = new XElement(name + method);
            // Values may be quoted, with their quotes doubled, as in a connection string.
            foreach (Match m in Regex.Matches(parameters ?? "", @"\s*([^=;]+?)\s*=\s*(""(?:[^""]|"""")*""|[^;]*?)\s*(;|$)"))
            {
                string value = m.Groups[2].Value;
                if (value.StartsWith("\""))
                    value = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
                call.Add(new XElement(name + m.Groups[1].Value, value));
            }
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers["SOAPAction"] = "\"" + (ns.Length == 0 || ns.EndsWith("/") ? ns : ns + "/") + method + "\"";
            if (!string.IsNullOrEmpty(user))
                request.Credentials = new NetworkCredential(user, password);
            byte[] body = Encoding.UTF8.GetBytes(new XElement(env + "Envelope", new XElement(env + "Body", call)).ToString(SaveOptions.DisableFormatting));
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            XDocument answer;
            try
            {
                using (WebResponse response = request.GetResponse())
                    answer = XDocument.Load(response.GetResponseStream());
            }
            catch (WebException e) when (e.Response != null && e.Response.ContentType.Contains("xml"))
            {
                // A SOAP fault comes with an error status: its fault string is the error.
                answer = XDocument.Load(e.Response.GetResponseStream());
                XElement fault = answer.Descendants().FirstOrDefault(f => f.Name.LocalName == "faultstring" || f.Name.LocalName == "Text");
                throw new InvalidOperationException(fault != null ? fault.Value : e.Message);
            }
            XElement rows = answer.Descendants().FirstOrDefault(e => e.Name.LocalName == "SqlRowSet");
            if (rows == null)
                throw new InvalidOperationException("The answer of " + method + " at " + url + " holds no rows (SqlRowSet)");
            return rows;
        }
    }
}
