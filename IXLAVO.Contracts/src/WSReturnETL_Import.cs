/*
 * Data contract reply that extends WSReturn with one serialized ETL_Import in Value.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnETL_Import : WSReturn
    {
        [DataMember]
        public ETL_Import Value { get; set; }
    }
}
