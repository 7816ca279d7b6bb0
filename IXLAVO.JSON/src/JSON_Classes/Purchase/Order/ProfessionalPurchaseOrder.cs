/*
 * Maps professional purchase orders from the Purchase/Order/Professional API into
 * ProfessionalPurchaseOrderO and their lines into ProfessionalPurchaseOrderLineO. JSON members
 * come in through DataMember names, while DBFieldProperty gives each column. The get-only ID
 * properties carry no DataMember and are computed instead. An order and its lines share the order
 * UID and hash it with the same GUIDToLongIntHash call, so their decimal keys match.
 */
using System;
using System.Collections.Generic;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.General_Ledger;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Purchase.Order
{
    /// <summary>
    /// One page of professional purchase orders; NextPageLink points to the next page.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProfessionalPurchaseOrders
    {
        /// <summary>
        /// Each element becomes one order; this page type itself carries no table or column
        /// attributes.
        /// </summary>
        [DataMember(Name = "Items")]
        public List<ProfessionalPurchaseOrder> Items;

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        /// <summary>
        /// Not required, so a page without Count keeps zero.
        /// </summary>
        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// PrimaryKey1 names the UID column, and ParentContainer names the page type that holds these
    /// orders for this API path.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(
        TableName = "ProfessionalPurchaseOrderO",
        APIName = "Purchase/Order/Professional",
        IncludeInExtract = true,
        PrimaryKey1 = "ProfessionalPurchaseOrder_UID",
        ParentContainer = typeof(ProfessionalPurchaseOrders))]
    public class ProfessionalPurchaseOrder : BasePurchaseOrder
    {
        /// <summary>
        /// Read from the JSON member UID; it is the source of both the order's decimal ID and its
        /// lines' foreign keys.
        /// </summary>
        [DBFieldProperty(ColumnName = "ProfessionalPurchaseOrder_UID", ColumnType = JSON.DB_GUID)]
        [DataMember(Name = "UID")]
        public Guid ProfessionalPurchaseOrder_UID { get; set; }

        /// <summary>
        /// Column is ProfessionalPurchaseOrder_ID, hashed from the order UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "ProfessionalPurchaseOrder_ID", ColumnType = JSON.DB_DECIMAL)]
        public decimal PurchaseOrder_ID
        {
            get
            {
                // Recomputed on every read, but stable for a given UID.
                return JSON.GUIDToLongIntHash(ProfessionalPurchaseOrder_UID);
            }
        }

        /// <summary>
        /// The column holds at most 255 characters and status at most 20, whatever length the
        /// service sends.
        /// </summary>
        [DBFieldProperty(ColumnName = "ShipToAddress", ColumnType = JSON.DB_CHAR + "(255)")]
        [DataMember(Name = "ShipToAddress")]
        public String ShipToAddress { get; set; }

        [DBFieldProperty(ColumnName = "OrderDeliveryStatus", ColumnType = JSON.DB_CHAR + "(20)")]
        [DataMember(Name = "OrderDeliveryStatus")]
        public string OrderDeliveryStatus { get; set; }

        /// <summary>
        /// Each line gets ProfessionalPurchaseOrder_UID copied from this order before it is written
        /// to ProfessionalPurchaseOrderLineO.
        /// </summary>
        [DBSecondaryTableProperty(
            Type = typeof(ProfessionalPurchaseOrderLine),
            PrimaryKey1 = "ProfessionalPurchaseOrder_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "ProfessionalPurchaseOrder_UID")]
        [DataMember(Name = "Lines")]
        public List<ProfessionalPurchaseOrderLine> Lines { get; set; }
    }

    /// <summary>
    /// Has no APIName or PrimaryKey1, so rows reach this table only through an order's Lines.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(
        TableName = "ProfessionalPurchaseOrderLineO",
        IncludeInExtract = true)]
    public class ProfessionalPurchaseOrderLine : BasePurchaseOrderLine
    {
        /// <summary>
        /// Has no DataMember, so it is never read from the JSON.
        /// </summary>
        [DBFieldProperty(ColumnName = "ProfessionalPurchaseOrderLine_ID", ColumnType = JSON.DB_DECIMAL)]
        public Decimal ProfessionalPurchaseOrderLine_ID
        {
            get
            {
                // A new Guid on each read, so the value differs every time.
                return JSON.GUIDToLongIntHash(Guid.NewGuid());
            }
        }

        /// <summary>
        /// Has no DataMember; it is filled from the order's column named by PrimaryKey1Value on its
        /// Lines property.
        /// </summary>
        [DBFieldProperty(ColumnName = "ProfessionalPurchaseOrder_UID", ColumnType = JSON.DB_GUID)]
        public Guid ProfessionalPurchaseOrder_UID { get; set; }

        [DBFieldProperty(ColumnName = "ProfessionalPurchaseOrder_ID", ColumnType = JSON.DB_DECIMAL)]
        public decimal ProfessionalPurchaseOrder_ID
        {
            get
            {
                // Equals the order's PurchaseOrder_ID for the same UID.
                return JSON.GUIDToLongIntHash(ProfessionalPurchaseOrder_UID);
            }
        }

        /// <summary>
        /// Lines of this kind carry their own date, separate from the order date.
        /// </summary>
        [DBFieldProperty(ColumnName = "Date", ColumnType = JSON.DB_DATETIME)]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date { get; set; }

        /// <summary>
        /// Read from the JSON member Account; ChildColumnName is ID, as on the other link columns.
        /// </summary>
        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = JSON.DB_DECIMAL, ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account { get; set; }
    }
}
