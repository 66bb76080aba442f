namespace welnoRen.Model.SpamChecker {
    using System;
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SpamCheckerServiceSoap", Namespace="http://www.welnoren.example/SpamCheckerWebService")]
    public partial class SpamCheckerService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback IsSpamOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSpamOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSymbolsOperationCompleted;
        
        private System.Threading.SendOrPostCallback PingOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public SpamCheckerService() {
            this.Url = welnoRen.Model.Properties.Settings.Default.welnoRen_Model_SpamChecker_SpamCheckerService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event IsSpamCompletedEventHandler IsSpamCompleted;
        
        /// <remarks/>
        public event GetSpamCompletedEventHandler GetSpamCompleted;
        
        /// <remarks/>
        public event GetReportCompletedEventHandler GetReportCompleted;
        
        /// <remarks/>
        public event GetSymbolsCompletedEventHandler GetSymbolsCompleted;
        
        /// <remarks/>
        public event PingCompletedEventHandler PingCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.welnoren.example/SpamCheckerWebService/IsSpam", RequestNamespace="http://www.welnoren.example/SpamCheckerWebService", ResponseNamespace="http://www.welnoren.example/SpamCheckerWebService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsSpam(string mime) {
            object[] results = this.Invoke("IsSpam", new object[] {
                        mime});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void IsSpamAsync(string mime) {
            this.IsSpamAsync(mime, null);
        }
        
        /// <remarks/>
        public void IsSpamAsync(string mime, object userState) {
            if ((this.IsSpamOperationCompleted == null)) {
                this.IsSpamOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsSpamOperationCompleted);
            }
            this.InvokeAsync("IsSpam", new object[] {
                        mime}, this.IsSpamOperationCompleted, userState);
        }
        
        private void OnIsSpamOperationCompleted(object arg) {
            if ((this.IsSpamCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsSpamCompleted(this, new IsSpamCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.welnoren.example/SpamCheckerWebService/GetSpam", RequestNamespace="http://www.welnoren.example/SpamCheckerWebService", ResponseNamespace="http://www.welnoren.example/SpamCheckerWebService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Result GetSpam(string mime) {
            object[] results = this.Invoke("GetSpam", new object[] {
                        mime});
            return ((Result)(results[0]));
        }
        
        /// <remarks/>
        public void GetSpamAsync(string mime) {
            this.GetSpamAsync(mime, null);
        }
        
        /// <remarks/>
        public void GetSpamAsync(string mime, object userState) {
            if ((this.GetSpamOperationCompleted == null)) {
                this.GetSpamOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSpamOperationCompleted);
            }
            this.InvokeAsync("GetSpam", new object[] {
                        mime}, this.GetSpamOperationCompleted, userState);
        }
        
        private void OnGetSpamOperationCompleted(object arg) {
            if ((this.GetSpamCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSpamCompleted(this, new GetSpamCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.welnoren.example/SpamCheckerWebService/GetReport", RequestNamespace="http://www.welnoren.example/SpamCheckerWebService", ResponseNamespace="http://www.welnoren.example/SpamCheckerWebService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReportResult GetReport(string mime, string language) {
            object[] results = this.Invoke("GetReport", new object[] {
                        mime,
                        language});
            return ((ReportResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetReportAsync(string mime, string language) {
            this.GetReportAsync(mime, language, null);
        }
        
        /// <remarks/>
        public void GetReportAsync(string mime, string language, object userState) {
            if ((this.GetReportOperationCompleted == null)) {
                this.GetReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReportOperationCompleted);
            }
            this.InvokeAsync("GetReport", new object[] {
                        mime,
                        language}, this.GetReportOperationCompleted, userState);
        }
        
        private void OnGetReportOperationCompleted(object arg) {
            if ((this.GetReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetReportCompleted(this, new GetReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.welnoren.example/SpamCheckerWebService/GetSymbols", RequestNamespace="http://www.welnoren.example/SpamCheckerWebService", ResponseNamespace="http://www.welnoren.example/SpamCheckerWebService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SymbolsResult GetSymbols(string mime) {
            object[] results = this.Invoke("GetSymbols", new object[] {
                        mime});
            return ((SymbolsResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetSymbolsAsync(string mime) {
            this.GetSymbolsAsync(mime, null);
        }
        
        /// <remarks/>
        public void GetSymbolsAsync(string mime, object userState) {
            if ((this.GetSymbolsOperationCompleted == null)) {
                this.GetSymbolsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSymbolsOperationCompleted);
            }
            this.InvokeAsync("GetSymbols", new object[] {
                        mime}, this.GetSymbolsOperationCompleted, userState);
        }
        
        private void OnGetSymbolsOperationCompleted(object arg) {
            if ((this.GetSymbolsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSymbolsCompleted(this, new GetSymbolsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.welnoren.example/SpamCheckerWebService/Ping", RequestNamespace="http://www.welnoren.example/SpamCheckerWebService", ResponseNamespace="http://www.welnoren.example/SpamCheckerWebService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PingResult Ping() {
            object[] results = this.Invoke("Ping", new object[0]);
            return ((PingResult)(results[0]));
        }
        
        /// <remarks/>
        public void PingAsync() {
            this.PingAsync(null);
        }
        
        /// <remarks/>
        public void PingAsync(object userState) {
            if ((this.PingOperationCompleted == null)) {
                this.PingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPingOperationCompleted);
            }
            this.InvokeAsync("Ping", new object[0], this.PingOperationCompleted, userState);
        }
        
        private void OnPingOperationCompleted(object arg) {
            if ((this.PingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PingCompleted(this, new PingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welnoren.example/SpamCheckerWebService")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SymbolsResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReportResult))]
    public partial class Result {
        
        private bool isSpamField;
        
        private decimal scoreField;
        
        private decimal thresholdField;
        
        /// <remarks/>
        public bool IsSpam {
            get {
                return this.isSpamField;
            }
            set {
                this.isSpamField = value;
            }
        }
        
        /// <remarks/>
        public decimal Score {
            get {
                return this.scoreField;
            }
            set {
                this.scoreField = value;
            }
        }
        
        /// <remarks/>
        public decimal Threshold {
            get {
                return this.thresholdField;
            }
            set {
                this.thresholdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welnoren.example/SpamCheckerWebService")]
    public partial class PingResult {
        
        private string durationField;
        
        private bool isAliveField;
        
        /// <remarks/>
        public string Duration {
            get {
                return this.durationField;
            }
            set {
                this.durationField = value;
            }
        }
        
        /// <remarks/>
        public bool IsAlive {
            get {
                return this.isAliveField;
            }
            set {
                this.isAliveField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welnoren.example/SpamCheckerWebService")]
    public partial class Score {
        
        private decimal weightField;
        
        private string symbolField;
        
        private string textField;
        
        /// <remarks/>
        public decimal Weight {
            get {
                return this.weightField;
            }
            set {
                this.weightField = value;
            }
        }
        
        /// <remarks/>
        public string Symbol {
            get {
                return this.symbolField;
            }
            set {
                this.symbolField = value;
            }
        }
        
        /// <remarks/>
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welnoren.example/SpamCheckerWebService")]
    public partial class SymbolsResult : Result {
        
        private string[] symbolLinesField;
        
        /// <remarks/>
        public string[] SymbolLines {
            get {
                return this.symbolLinesField;
            }
            set {
                this.symbolLinesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welnoren.example/SpamCheckerWebService")]
    public partial class ReportResult : Result {
        
        private Score[] detailedScoresField;
        
        /// <remarks/>
        public Score[] DetailedScores {
            get {
                return this.detailedScoresField;
            }
            set {
                this.detailedScoresField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void IsSpamCompletedEventHandler(object sender, IsSpamCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class IsSpamCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal IsSpamCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void GetSpamCompletedEventHandler(object sender, GetSpamCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetSpamCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetSpamCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public Result Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Result)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void GetReportCompletedEventHandler(object sender, GetReportCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ReportResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ReportResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void GetSymbolsCompletedEventHandler(object sender, GetSymbolsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetSymbolsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetSymbolsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public SymbolsResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SymbolsResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void PingCompletedEventHandler(object sender, PingCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal PingCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public PingResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((PingResult)(this.results[0]));
            }
        }
    }
}
