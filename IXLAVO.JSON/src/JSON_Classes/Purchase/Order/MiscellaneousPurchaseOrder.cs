/*
 * Handles Purchase/Order/Miscellaneous in the same way as item orders. Headers go to
 * MiscellaneousPurchaseOrderO, keyed on MiscellaneousPurchaseOrder_UID, and lines go to
 * MiscellaneousPurchaseOrderLineO. MiscellaneousPurchaseOrders wraps one page of API results. Each
 * line carries an AccountLink instead of item, quantity and price fields. Header and line both
 * derive a decimal ID from the order GUID through JSON.GUIDToLongIntHash.
 */
using System;
using System.Collections.Generic;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.General_Ledger;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Purchase.Order
{
    [Serializable]
    [DataContract]
    public class MiscellaneousPurchaseOrders
    {
        /// <summary>
        /// Items is null when the JSON has no "Items" member, and Count stays 0 when it has no
        /// "Count".
        /// </summary>
        [DataMember(Name = "Items")]
        public List<MiscellaneousPurchaseOrder> Items;

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    [Serializable]
    [DataContract]
    [DBTableProperty(
        TableName = "MiscellaneousPurchaseOrderO",
        APIName = "Purchase/Order/Miscellaneous",
        IncludeInExtract = true,
        PrimaryKey1 = "MiscellaneousPurchaseOrder_UID",
        ParentContainer = typeof(MiscellaneousPurchaseOrders))]
    public class MiscellaneousPurchaseOrder : BasePurchaseOrder
    {
        /// <summary>
        /// This is the only primary key, sent as "UID" in the JSON.
        /// </summary>
        [DBFieldProperty(ColumnName = "MiscellaneousPurchaseOrder_UID", ColumnType = JSON.DB_GUID)]
        [DataMember(Name = "UID")]
        public Guid MiscellaneousPurchaseOrder_UID { get; set; }

        /// <summary>
        /// This has no DataMember and is recomputed from the UID on every read. The property is
        /// named PurchaseOrder_ID, but its column is MiscellaneousPurchaseOrder_ID.
        /// </summary>
        [DBFieldProperty(ColumnName = "MiscellaneousPurchaseOrder_ID", ColumnType = JSON.DB_DECIMAL)]
        public decimal PurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(MiscellaneousPurchaseOrder_UID);
            }
        }

        // Not supported yet. Hide off CSV & UI
        private string Comment { get; set; }

        /// <summary>
        /// Like the private Comment above, it has no attributes and shares its name with an
        /// inherited public member, which it hides only inside this class.
        /// </summary>
        private DateTime PromisedDate { get; set; }

        /// <summary>
        /// ShipToAddress is declared here and in ItemPurchaseOrder rather than in the shared base.
        /// </summary>
        [DBFieldProperty(ColumnName = "ShipToAddress", ColumnType = JSON.DB_CHAR + "(255)")]
        [DataMember(Name = "ShipToAddress")]
        public String ShipToAddress { get; set; }

        /// <summary>
        /// Each line is written to MiscellaneousPurchaseOrderLineO, keyed by this order's
        /// MiscellaneousPurchaseOrder_UID.
        /// </summary>
        [DBSecondaryTableProperty(
            Type = typeof(MiscellaneousPurchaseOrderLine),
            PrimaryKey1 = "MiscellaneousPurchaseOrder_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "MiscellaneousPurchaseOrder_UID")]
        [DataMember(Name = "Lines")]
        public List<MiscellaneousPurchaseOrderLine> Lines { get; set; }
    }

    [Serializable]
    [DataContract]
    [DBTableProperty(
        TableName = "MiscellaneousPurchaseOrderLineO",
        IncludeInExtract = true)]
    public class MiscellaneousPurchaseOrderLine : BasePurchaseOrderLine
    {
        /// <summary>
        /// A new random GUID is hashed on every read, so this ID is not stable between reads.
        /// </summary>
        [DBFieldProperty(ColumnName = "MiscellaneousPurchaseOrderLine_ID", ColumnType = JSON.DB_DECIMAL)]
        public Decimal MiscellaneousPurchaseOrderLine_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(Guid.NewGuid());
            }
        }

        /// <summary>
        /// This is not read from the JSON. The secondary-table attribute on the header's Lines
        /// names the header's UID column as its source.
        /// </summary>
        [DBFieldProperty(ColumnName = "MiscellaneousPurchaseOrder_UID", ColumnType = JSON.DB_GUID)]
        public Guid MiscellaneousPurchaseOrder_UID { get; set; }

        /// <summary>
        /// This uses the same hash call as the header's PurchaseOrder_ID, so a line's decimal order
        /// ID lines up with its header.
        /// </summary>
        [DBFieldProperty(ColumnName = "MiscellaneousPurchaseOrder_ID", ColumnType = JSON.DB_DECIMAL)]
        public decimal MiscellaneousPurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(MiscellaneousPurchaseOrder_UID);
            }
        }

        /// <summary>
        /// The Account_ID column takes the AccountLink's ID member, and the JSON name is "Account".
        /// </summary>
        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = JSON.DB_DECIMAL, ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account { get; set; }
    }
}
