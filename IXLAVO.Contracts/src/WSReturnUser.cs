/*
 * Data contract reply that extends WSReturn with one serialized User in Value.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnUser : WSReturn
    {
        [DataMember]
        public User Value { get; set; }
    }
}
