// Stand-in for the opt-in list service's list web service (services/list.asmx), with the methods
// the program calls: GetLists (the lists of the signed-in account, eoslogin.aspx) and GetList (a
// list's subscribers, read as a table by the engine's connector). The lists are the XML files of the
// folder OPTIN_DATA (start.sh: data/optin): <list id="guid" account="user" name="...">, one child
// element a subscriber, its fields as child elements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace OptInService
{
    [WebService(Namespace = ListService.Namespace)]
    public class ListService : WebService
    {
        public const string Namespace = "http://optin.welnoren.net/service/services";

        /// <summary>
        /// The lists of the signed-in account.
        /// </summary>
        [WebMethod]
        public List[] GetLists()
        {
            List<List> lists = new List<List>();
            foreach (XmlElement list in Lists())
                lists.Add(new List { ID = new Guid(list.GetAttribute("id")), Name = list.GetAttribute("name") });
            return lists.ToArray();
        }

        /// <summary>
        /// The subscribers of a list of the signed-in account, as a SqlRowSet element holding one
        /// element a subscriber.
        /// </summary>
        [WebMethod]
        public XmlNode GetList(Guid listId)
        {
            foreach (XmlElement list in Lists())
                if (new Guid(list.GetAttribute("id")) == listId)
                {
                    XmlDocument answer = new XmlDocument();
                    XmlElement rows = answer.CreateElement("SqlRowSet");
                    foreach (XmlNode subscriber in list.ChildNodes)
                        if (subscriber is XmlElement)
                            rows.AppendChild(answer.ImportNode(subscriber, true));
                    return rows;
                }
            throw new SoapException("The account holds no list " + listId, SoapException.ClientFaultCode);
        }

        private static IEnumerable<XmlElement> Lists()
        {
            string user = (string) HttpContext.Current.Items["user"];
            string folder = Environment.GetEnvironmentVariable("OPTIN_DATA");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                throw new SoapException("The service's data folder (OPTIN_DATA) does not exist: " + folder, SoapException.ServerFaultCode);
            foreach (string file in Directory.GetFiles(folder, "*.xml"))
            {
                XmlDocument document = new XmlDocument();
                document.Load(file);
                if (string.Equals(document.DocumentElement.GetAttribute("account"), user, StringComparison.OrdinalIgnoreCase))
                    yield return document.DocumentElement;
            }
        }
    }

    /// <summary>
    /// A list as GetLists describes it.
    /// </summary>
    [XmlType(Namespace = ListService.Namespace)]
    public class List
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }
}
