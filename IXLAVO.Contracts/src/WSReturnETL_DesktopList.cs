/*
 * Data contract reply that extends WSReturn with a serialized list of ETL_Desktop entries in
 * Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnETL_DesktopList : WSReturn
    {
        [DataMember]
        public List<ETL_Desktop> Value { get; set; }
    }
}
