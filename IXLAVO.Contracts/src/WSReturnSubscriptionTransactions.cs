/*
 * Data contract reply that extends WSReturn with a serialized list of SubscriptionTransaction
 * entries carried in Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnSubscriptionTransactions : WSReturn
    {
        [DataMember]
        public List<SubscriptionTransaction> Value { get; set; }
    }
}
