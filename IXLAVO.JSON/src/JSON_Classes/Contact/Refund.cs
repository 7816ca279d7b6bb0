/*
 * Maps a refund, which PaymentDetails references as a secondary record, to a Refund table with a
 * GUID key, a derived numeric ID and four character columns.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;


namespace IXLAVO.JSON_Classes.Contact
{
    [Serializable]
    [DataContract()]
    [DBTableProperty(TableName = "Refund", IncludeInExtract = true, PrimaryKey1 = "Refund_UID")]
    public class Refund
    {
        /// <summary>
        /// Has no DataMember, so JSON never fills it; the derived Refund_ID depends on it being
        /// assigned.
        /// </summary>
        [DBFieldProperty(ColumnName = "Refund_UID", ColumnType = "GUID")]
        public Guid Refund_UID { get; set; }

        /// <summary>
        /// Recomputed through GUIDToLongIntHash on each read and never serialized.
        /// </summary>
        [DBFieldProperty(ColumnName = "Refund_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Refund_ID { get => IXLAVO.JSON.GUIDToLongIntHash(Refund_UID); }

        [DBFieldProperty(ColumnName = "PaymentMethod", ColumnType = "CHAR(50)")]
        [DataMember(Name = "PaymentMethod")]
        public string PaymentMethod { get; set; }

        [DBFieldProperty(ColumnName = "CardNumber", ColumnType = "CHAR(4)")]
        [DataMember(Name = "CardNumber")]
        public string CardNumber { get; set; }

        [DBFieldProperty(ColumnName = "NameOnCard", ColumnType = "CHAR(50)")]
        [DataMember(Name = "NameOnCard")]
        public string NameOnCard { get; set; }

        [DBFieldProperty(ColumnName = "Notes", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Notes")]
        public string Notes { get; set; }
 
    }
}
