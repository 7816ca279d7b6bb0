/*
 * Data contract reply that extends WSReturn with one serialized ETL_Desktop in Value.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnETL_Desktop : WSReturn
    {
        [DataMember]
        public ETL_Desktop Value { get; set; }
    }
}
