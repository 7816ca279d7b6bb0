/*
 * Data contract reply that extends WSReturn with one serialized ExtractInformation in Value.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnExtractInformation : WSReturn
    {
        [DataMember]
        public ExtractInformation Value { get; set; }
    }
}
