namespace IXLAVO.wsUploadFile {
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    /// <summary>
    /// SOAP request of ReceiveExtract: one chunk of the extract file written at its offset.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class ReceiveExtractRequest {
        
        [MessageBodyMemberAttribute(Name="ReceiveExtract", Namespace="http://tempuri.org/", Order=0)]
        public ReceiveExtractRequestBody Body;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ReceiveExtractRequestBody {
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string fileName;
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public byte[] buffer;
        
        [DataMemberAttribute(Order=2)]
        public long fileOffSet;
    }
    
    /// <summary>
    /// SOAP reply of ReceiveExtract: false when the server did not store the chunk.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class ReceiveExtractResponse {
        
        [MessageBodyMemberAttribute(Name="ReceiveExtractResponse", Namespace="http://tempuri.org/", Order=0)]
        public ReceiveExtractResponseBody Body;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ReceiveExtractResponseBody {
        
        [DataMemberAttribute(Order=0)]
        public bool ReceiveExtractResult;
    }
    
    /// <summary>
    /// SOAP request of DecompressArchive: checks and unpacks the uploaded archive.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class DecompressArchiveRequest {
        
        [MessageBodyMemberAttribute(Name="DecompressArchive", Namespace="http://tempuri.org/", Order=0)]
        public DecompressArchiveRequestBody Body;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class DecompressArchiveRequestBody {
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string fileName;
        
        [DataMemberAttribute(Order=1)]
        public bool passwordProtect;
    }
    
    /// <summary>
    /// SOAP reply of DecompressArchive: false when the archive could not be unpacked.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class DecompressArchiveResponse {
        
        [MessageBodyMemberAttribute(Name="DecompressArchiveResponse", Namespace="http://tempuri.org/", Order=0)]
        public DecompressArchiveResponseBody Body;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class DecompressArchiveResponseBody {
        
        [DataMemberAttribute(Order=0)]
        public bool DecompressArchiveResult;
    }
}
