namespace LANROTOR.UpdateServices {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks>The update service. Its address is the appSettings key
    /// "LANROTOR.UpdateServices.UpdateServices" of the program's .config; without it the calls fail.</remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="UpdateServicesSoap", Namespace="http://lanrotor.renvatra.org/services")]
    public partial class UpdateServices : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public UpdateServices() {
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["LANROTOR.UpdateServices.UpdateServices"];
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lanrotor.renvatra.org/services/GetURLOfUpdate", RequestNamespace="http://lanrotor.renvatra.org/services", ResponseNamespace="http://lanrotor.renvatra.org/services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LANROTORPatch GetURLOfUpdate(string fileVersion, UpdatePath path) {
            object[] results = this.Invoke("GetURLOfUpdate", new object[] {
                        fileVersion,
                        path});
            return ((LANROTORPatch)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lanrotor.renvatra.org/services/QueryChanges3", RequestNamespace="http://lanrotor.renvatra.org/services", ResponseNamespace="http://lanrotor.renvatra.org/services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public QueryChangesResult QueryChanges3(ModuleChangesRequest[] modules, UpdatePath path) {
            object[] results = this.Invoke("QueryChanges3", new object[] {
                        modules,
                        path});
            return ((QueryChangesResult)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lanrotor.renvatra.org/services/BeginGetTableChanges4", RequestNamespace="http://lanrotor.renvatra.org/services", ResponseNamespace="http://lanrotor.renvatra.org/services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetChangesResult2 BeginGetTableChanges4(string remotePrefix, string tableName, long lastUpdated, UpdatePath path) {
            object[] results = this.Invoke("BeginGetTableChanges4", new object[] {
                        remotePrefix,
                        tableName,
                        lastUpdated,
                        path});
            return ((GetChangesResult2)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lanrotor.renvatra.org/services/EndGetTableChanges", RequestNamespace="http://lanrotor.renvatra.org/services", ResponseNamespace="http://lanrotor.renvatra.org/services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void EndGetTableChanges(string path) {
            this.Invoke("EndGetTableChanges", new object[] {
                        path});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lanrotor.renvatra.org/services/BeginGetTableAll", RequestNamespace="http://lanrotor.renvatra.org/services", ResponseNamespace="http://lanrotor.renvatra.org/services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string BeginGetTableAll(string remotePrefix, string tableName) {
            object[] results = this.Invoke("BeginGetTableAll", new object[] {
                        remotePrefix,
                        tableName});
            return ((string)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class BeginGetTableAllCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal BeginGetTableAllCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
    public partial class BeginGetTableChanges2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal BeginGetTableChanges2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public GetChangesResult2 Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GetChangesResult2)(this.results[0]));
            }
        }
    }
}
