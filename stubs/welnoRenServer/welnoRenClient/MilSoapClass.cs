// Stand-in for the welnoRen mail engine: its SOAP caller. Call posts a SOAP 1.1 (or, with Version
// "1.2", 1.2) envelope to Url and returns the reply text.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace welnoRenClient
{
    public class MilSoapClass : IMilSoap
    {
        private string _password;
        private XElement _params = new XElement("params");
        private readonly Stack<XElement> _open = new Stack<XElement>();

        public string Url { get; set; }
        public string Namespace { get; set; }
        public string Version { get; set; }
        public string UserName { get; set; }

        public string Password
        {
            set { _password = value; }
        }

        private XElement Current => _open.Count > 0 ? _open.Peek() : _params;

        private XName Name(string name) => XNamespace.Get(Namespace ?? string.Empty) + name;

        public void AddParam(string name, string value)
        {
            Current.Add(new XElement(Name(name), value));
        }

        public void OpenStruct(string name)
        {
            XElement element = new XElement(Name(name));
            Current.Add(element);
            _open.Push(element);
        }

        public void CloseStruct()
        {
            _open.Pop();
        }

        public string Call(string method)
        {
            bool soap12 = Version == "1.2";
            XNamespace env = soap12 ? "http://www.w3.org/2003/05/soap-envelope" : "http://schemas.xmlsoap.org/soap/envelope/";
            XElement envelope = new XElement(env + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", env.NamespaceName),
                new XElement(env + "Body", new XElement(Name(method), _params.Elements())));
            string ns = Namespace ?? string.Empty;
            string action = ns.Length == 0 || ns.EndsWith("/") ? ns + method : ns + "/" + method;

            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(Url);
            request.Method = "POST";
            if (soap12)
                request.ContentType = "application/soap+xml; charset=utf-8; action=\"" + action + "\"";
            else
            {
                request.ContentType = "text/xml; charset=utf-8";
                request.Headers["SOAPAction"] = "\"" + action + "\"";
            }
            if (!string.IsNullOrEmpty(UserName))
                request.Credentials = new NetworkCredential(UserName, _password);
            byte[] body = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        public void Reset()
        {
            _params = new XElement("params");
            _open.Clear();
        }
    }
}
