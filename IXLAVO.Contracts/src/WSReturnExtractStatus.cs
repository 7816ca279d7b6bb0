/*
 * Data contract reply that extends WSReturn with one serialized ExtractStatus in Value.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnExtractStatus : WSReturn
    {
        [DataMember]
        public ExtractStatus Value { get; set; }
    }
}
