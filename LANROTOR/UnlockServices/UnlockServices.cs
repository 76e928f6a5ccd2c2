namespace LANROTOR.UnlockServices {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks>The activation service. Its address is the appSettings key
    /// "LANROTOR.UnlockServices.UnlockServices" of the program's .config; without it the calls fail.</remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="UnlockServicesSoap", Namespace="http://lanrotor.renvatra.org/services")]
    public partial class UnlockServices : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public UnlockServices() {
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["LANROTOR.UnlockServices.UnlockServices"];
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lanrotor.renvatra.org/services/CheckEdition2", RequestNamespace="http://lanrotor.renvatra.org/services", ResponseNamespace="http://lanrotor.renvatra.org/services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CheckEdition2(string customerNumber, out LANROTOREdition edition, out string liturgyLicenseNumber, out string hymnLicenseNumber) {
            object[] results = this.Invoke("CheckEdition2", new object[] {
                        customerNumber});
            edition = ((LANROTOREdition)(results[1]));
            liturgyLicenseNumber = ((string)(results[2]));
            hymnLicenseNumber = ((string)(results[3]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lanrotor.renvatra.org/services/GetProductKey2", RequestNamespace="http://lanrotor.renvatra.org/services", ResponseNamespace="http://lanrotor.renvatra.org/services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProductKey2(string licenseNumber, out string key) {
            object[] results = this.Invoke("GetProductKey2", new object[] {
                        licenseNumber});
            key = ((string)(results[1]));
            return ((string)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetProductKey2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetProductKey2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CheckEdition2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CheckEdition2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
