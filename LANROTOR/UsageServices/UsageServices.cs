namespace LANROTOR.UsageServices {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks>The usage-report service. Its address is the appSettings key
    /// "LANROTOR.UsageServices.UsageServices" of the program's .config; without it the calls fail.</remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="UsageServicesSoap", Namespace="http://lanrotor.renvatra.org/services")]
    public partial class UsageServices : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public UsageServices() {
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["LANROTOR.UsageServices.UsageServices"];
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
        }
        
        /// <remarks>Returns null when the report is filed, else the reason it is not.</remarks>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lanrotor.renvatra.org/services/FileReport", RequestNamespace="http://lanrotor.renvatra.org/services", ResponseNamespace="http://lanrotor.renvatra.org/services", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string FileReport(string customerNumber, UsedResource[] resources) {
            object[] results = this.Invoke("FileReport", new object[] {
                        customerNumber,
                        resources});
            return ((string)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lanrotor.renvatra.org/services")]
    public enum UsedFormat {
        
        /// <remarks/>
        Bulletin,
        
        /// <remarks/>
        Print,
        
        /// <remarks/>
        Copy,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lanrotor.renvatra.org/services")]
    public partial class UsedResource {
        
        private System.Guid elementIDField;
        
        private int hymnNumberField;
        
        private System.DateTime dateUsedField;
        
        private UsedTextMusic textMusicField;
        
        private bool isSpanishField;
        
        private UsedFormat formatField;
        
        /// <remarks/>
        public System.Guid elementID {
            get {
                return this.elementIDField;
            }
            set {
                this.elementIDField = value;
            }
        }
        
        /// <remarks/>
        public int hymnNumber {
            get {
                return this.hymnNumberField;
            }
            set {
                this.hymnNumberField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime dateUsed {
            get {
                return this.dateUsedField;
            }
            set {
                this.dateUsedField = value;
            }
        }
        
        /// <remarks/>
        public UsedTextMusic textMusic {
            get {
                return this.textMusicField;
            }
            set {
                this.textMusicField = value;
            }
        }
        
        /// <remarks/>
        public bool isSpanish {
            get {
                return this.isSpanishField;
            }
            set {
                this.isSpanishField = value;
            }
        }
        
        /// <remarks/>
        public UsedFormat format {
            get {
                return this.formatField;
            }
            set {
                this.formatField = value;
            }
        }
    }
}
