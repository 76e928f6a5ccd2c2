namespace LANROTOR.UpdateServices {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    public delegate void BeginGetTableAllCompletedEventHandler(object sender, BeginGetTableAllCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    public delegate void BeginGetTableChanges2CompletedEventHandler(object sender, BeginGetTableChanges2CompletedEventArgs e);
}
