namespace IXLAVO.wsUploadFile {
    using System.ServiceModel;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class UploadFileSoapClient : System.ServiceModel.ClientBase<UploadFileSoap>, UploadFileSoap {
        
        public UploadFileSoapClient() {
        }
        
        public UploadFileSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public UploadFileSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UploadFileSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UploadFileSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ReceiveExtractResponse UploadFileSoap.ReceiveExtract(ReceiveExtractRequest request) {
            return base.Channel.ReceiveExtract(request);
        }
        
        public bool ReceiveExtract(string fileName, byte[] buffer, long fileOffSet) {
            ReceiveExtractRequest inValue = new ReceiveExtractRequest();
            inValue.Body = new ReceiveExtractRequestBody();
            inValue.Body.fileName = fileName;
            inValue.Body.buffer = buffer;
            inValue.Body.fileOffSet = fileOffSet;
            ReceiveExtractResponse retVal = ((UploadFileSoap)(this)).ReceiveExtract(inValue);
            return retVal.Body.ReceiveExtractResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DecompressArchiveResponse UploadFileSoap.DecompressArchive(DecompressArchiveRequest request) {
            return base.Channel.DecompressArchive(request);
        }
        
        public bool DecompressArchive(string fileName, bool passwordProtect) {
            DecompressArchiveRequest inValue = new DecompressArchiveRequest();
            inValue.Body = new DecompressArchiveRequestBody();
            inValue.Body.fileName = fileName;
            inValue.Body.passwordProtect = passwordProtect;
            DecompressArchiveResponse retVal = ((UploadFileSoap)(this)).DecompressArchive(inValue);
            return retVal.Body.DecompressArchiveResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="wsUploadFile.UploadFileSoap")]
    public interface UploadFileSoap {
        
        // CODEGEN: Generating message contract since element name fileName from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReceiveExtract", ReplyAction="*")]
        ReceiveExtractResponse ReceiveExtract(ReceiveExtractRequest request);
        
        // CODEGEN: Generating message contract since element name fileName from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DecompressArchive", ReplyAction="*")]
        DecompressArchiveResponse DecompressArchive(DecompressArchiveRequest request);
    }
}
