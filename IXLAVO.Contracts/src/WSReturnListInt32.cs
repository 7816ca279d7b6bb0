/*
 * Data contract reply that extends WSReturn with a serialized list of integers in Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnListInt32 : WSReturn
    {
        [DataMember]
        public List<Int32> Value { get; set; }
    }
}
