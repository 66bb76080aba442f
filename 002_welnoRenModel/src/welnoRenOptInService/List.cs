namespace welnoRen.Model.welnoRenOptInService
{
    /// <summary>
    /// A list of the opt-in service, as its web service describes it.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://optin.welnoren.net/service/services")]
    public class List
    {
        private System.Guid _id;
        private string _name;

        public System.Guid ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
