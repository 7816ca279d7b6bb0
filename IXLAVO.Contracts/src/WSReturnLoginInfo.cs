/*
 * Data contract reply that extends WSReturn with one serialized LoginInfo in Value.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnLoginInfo : WSReturn
    {
        [DataMember]
        public LoginInfo Value { get; set; }
    }
}
