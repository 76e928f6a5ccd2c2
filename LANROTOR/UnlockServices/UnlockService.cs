namespace LANROTOR.UnlockServices {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lanrotor.renvatra.org/services")]
    public enum LANROTOREdition {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        Home,
        
        /// <remarks/>
        Congregation,
        
        /// <remarks/>
        Chaplain,
        
        // The editions the program tests for besides those above. Each has its own value: a user
        // who has not activated stays Unknown (0), and no other name shares its value, so none of
        // the gates these names open (Basic, Full, Pro, Personal, HymnOnly) is open for him.
        
        /// <remarks/>
        Basic,
        
        /// <remarks/>
        Full,
        
        /// <remarks/>
        Pro,
        
        /// <remarks/>
        Personal,
        
        /// <remarks/>
        HymnOnly,
        
        /// <remarks/>
        Teacher,
        
        /// <remarks/>
        SocialWorship,
        
        /// <remarks/>
        Unlicensed,
        
        /// <remarks/>
        None,
    }

 
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    public delegate void GetProductKey2CompletedEventHandler(object sender, GetProductKey2CompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    public delegate void CheckEdition2CompletedEventHandler(object sender, CheckEdition2CompletedEventArgs e);
}
