/*
 * Paged wrapper for PurchaseOrder results, holding one page of Items, a NextPageLink and a Count
 * that stays 0 when the JSON omits it. It carries no table attribute.
 */
using System;
using System.Collections.Generic;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.General_Ledger;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Purchase.Order
{
    [Serializable]
    [DataContract]
    public class PurchaseOrders
    {
        [DataMember(Name = "Items")]
        public List<PurchaseOrder> Items;

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }
}
