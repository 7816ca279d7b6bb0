using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    /// <summary>
    /// Represents a key:value pair that is the atomic unit used to store meta-data with a Stripe.com payment 
    /// </summary>
    [Serializable]
    [DataContract]
    public class StripeMetaData
    {
        /// <summary>
        /// Gets or sets the key
        /// </summary>
        [DataMember]
        public string Key { get; set; }
        /// <summary>
        /// Gets or sets the value
        /// </summary>
        [DataMember]
        public string Value { get; set; }
    }
}
