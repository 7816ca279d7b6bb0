/*
 * Data contract reply that extends WSReturn with a serialized list of ConnectionExtractTable
 * entries carried in Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnConnectionExtractTables : WSReturn
    {
        [DataMember]
        public List<ConnectionExtractTable> Value { get; set; }
    }
}
