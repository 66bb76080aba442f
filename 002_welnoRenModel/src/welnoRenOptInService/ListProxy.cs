namespace welnoRen.Model.welnoRenOptInService
{
    using System.Web.Services;
    using System.Web.Services.Protocols;

    /// <summary>
    /// Client of the opt-in service's list web service, at the address the settings give
    /// (Server.welnoRenOptInServiceListWebServiceUrl).
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name = "listSoap", Namespace = list.ServiceNamespace)]
    public class list : SoapHttpClientProtocol
    {
        internal const string ServiceNamespace = "http://optin.welnoren.net/service/services";

        public list()
        {
            this.Url = Server.welnoRenOptInServiceListWebServiceUrl;
        }

        /// <summary>
        /// The lists of the account the credentials name.
        /// </summary>
        [SoapDocumentMethodAttribute(ServiceNamespace + "/GetLists", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public List[] GetLists()
        {
            object[] results = this.Invoke("GetLists", new object[0]);
            return (List[])results[0];
        }

        /// <summary>
        /// The subscribers of a list, as rows.
        /// </summary>
        [SoapDocumentMethodAttribute(ServiceNamespace + "/GetList", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode GetList(System.Guid listId)
        {
            object[] results = this.Invoke("GetList", new object[] { listId });
            return (System.Xml.XmlNode)results[0];
        }

        /// <summary>
        /// The column names of a list.
        /// </summary>
        [SoapDocumentMethodAttribute(ServiceNamespace + "/GetColumns", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetColumns(System.Guid listId)
        {
            object[] results = this.Invoke("GetColumns", new object[] { listId });
            return (string[])results[0];
        }
    }
}
