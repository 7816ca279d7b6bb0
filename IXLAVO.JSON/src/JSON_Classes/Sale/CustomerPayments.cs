/*
 * One page of customer payments as returned in JSON: the items, the link to the next page, and a
 * count.
 */
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Contact;

using IXLAVO.JSON_Classes.Sale;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Sale
{
    [DataContract()]
    [Serializable()]
    public class CustomerPayments
    {
        [DataMember(Name = "Items")]
        public List<CustomerPayment> Items;
        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;
        /// <summary>
        /// Stays 0 when the key is absent.
        /// </summary>
        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }
}
