/*
 * Carries one IRDBFile string and is marked for both binary and data contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class IRDBReloadProperties
    {
        [DataMember]
        public string IRDBFile { get; set; }
    }
}
