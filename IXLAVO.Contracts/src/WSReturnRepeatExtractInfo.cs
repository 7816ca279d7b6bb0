/*
 * Data contract reply that extends WSReturn with a serialized list of RepeatExtractInfo entries in
 * Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnRepeatExtractInfo : WSReturn
    {
        [DataMember]
        public List<RepeatExtractInfo> Value { get; set; }
    }
}
