/*
 * Holds one page of receive-money transactions read from JSON: the Items list, a NextPageLink
 * string, and a Count that stays 0 when the JSON leaves it out.
 */
using IXLAVO.JSON_Classes.Common;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;

namespace IXLAVO.JSON_Classes.Banking
{
    [Serializable]
    [DataContract]
    public class ReceiveMoneyTxns
    {
        [DataMember(Name = "Items")]
        public List<ReceiveMoneyTxn> Items;
        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;
        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }
}
