/*
 * Data contract reply that extends WSReturn with one RemoteExtractLicenseSettings carried in
 * Value.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnRemoteExtractLicenseSettings : WSReturn
    {
        [DataMember]
        public RemoteExtractLicenseSettings Value { get; set; }
    }
}
