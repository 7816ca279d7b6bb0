/*
 * Maps item purchase orders between the JSON of the Purchase/Order/Item API and two tables:
 * headers go to ItemPurchaseOrderO and lines go to ItemPurchaseOrderLineO. ItemPurchaseOrders is
 * the wrapper that the table attribute names as ParentContainer, and it holds one page of orders.
 * Each order's GUID UID is its primary key, and JSON.GUIDToLongIntHash turns that UID into a
 * decimal ID column. A line's ItemPurchaseOrder_UID has no DataMember, so it is never read from
 * the JSON. Instead, the secondary-table attribute on Lines names the header's
 * ItemPurchaseOrder_UID column as its value, which lets both tables hash the same GUID.
 */
using System;
using System.Collections.Generic;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Inventory;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Purchase.Order
{
    [Serializable]
    [DataContract]
    public class ItemPurchaseOrders
    {
        /// <summary>
        /// Items is null if the JSON has no "Items" member.
        /// </summary>
        [DataMember(Name = "Items")]
        public List<ItemPurchaseOrder> Items;

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        /// <summary>
        /// Count is a plain int field, so it stays 0 when the JSON omits it.
        /// </summary>
        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// Keyed on ItemPurchaseOrder_UID.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(
        TableName = "ItemPurchaseOrderO",
        APIName = "Purchase/Order/Item",
        IncludeInExtract = true,
        PrimaryKey1 = "ItemPurchaseOrder_UID",
        ParentContainer = typeof(ItemPurchaseOrders))]
    public class ItemPurchaseOrder : BasePurchaseOrder
    {
        /// <summary>
        /// The JSON calls this "UID", but it is stored as ItemPurchaseOrder_UID, the table's only
        /// primary key.
        /// </summary>
        [DBFieldProperty(ColumnName = "ItemPurchaseOrder_UID", ColumnType = JSON.DB_GUID)]
        [DataMember(Name = "UID")]
        public Guid ItemPurchaseOrder_UID { get; set; }

        /// <summary>
        /// This is read-only and has no DataMember, so it is never serialized and is recomputed
        /// from the UID on every read. The property is named PurchaseOrder_ID, but its column is
        /// ItemPurchaseOrder_ID.
        /// </summary>
        [DBFieldProperty(ColumnName = "ItemPurchaseOrder_ID", ColumnType = JSON.DB_DECIMAL)]
        public decimal PurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(ItemPurchaseOrder_UID);
            }
        }

        [DBFieldProperty(ColumnName = "ShipToAddress", ColumnType = JSON.DB_CHAR + "(255)")]
        [DataMember(Name = "ShipToAddress")]
        public String ShipToAddress { get; set; }

        [DBFieldProperty(ColumnName = "Freight", ColumnType = JSON.DB_MONEY)]
        [DataMember(Name = "Freight", IsRequired = false)]
        public decimal Freight { get; set; }

        /// <summary>
        /// Despite its _UID suffix, this property holds a TaxCodeLink. The FreightTaxCode_ID column
        /// takes the link's ID member, and the JSON name is "FreightTaxCode".
        /// </summary>
        [DBFieldProperty(ColumnName = "FreightTaxCode_ID", ColumnType = JSON.DB_DECIMAL, ChildColumnName = "ID")]
        [DataMember(Name = "FreightTaxCode")]
        public TaxCodeLink FreightTaxCode_UID { get; set; }

        [DBFieldProperty(ColumnName = "ShippingMethod", ColumnType = JSON.DB_CHAR + "(255)")]
        [DataMember(Name = "ShippingMethod")]
        public String ShippingMethod { get; set; }

        [DBFieldProperty(ColumnName = "OrderDeliveryStatus", ColumnType = JSON.DB_CHAR + "(20)")]
        [DataMember(Name = "OrderDeliveryStatus")]
        public string OrderDeliveryStatus { get; set; }

        /// <summary>
        /// PrimaryKeyValueType.Column means each line's ItemPurchaseOrder_UID is taken from this
        /// header's ItemPurchaseOrder_UID column, not from a fixed value.
        /// </summary>
        [DBSecondaryTableProperty(
            Type = typeof(ItemPurchaseOrderLine),
            PrimaryKey1 = "ItemPurchaseOrder_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "ItemPurchaseOrder_UID")]
        [DataMember(Name = "Lines")]
        public List<ItemPurchaseOrderLine> Lines { get; set; }
    }

    [Serializable]
    [DataContract]
    [DBTableProperty(
        TableName = "ItemPurchaseOrderLineO",
        IncludeInExtract = true)]
    public class ItemPurchaseOrderLine : BasePurchaseOrderLine
    {
        /// <summary>
        /// Each read hashes a fresh Guid.NewGuid(), so no value is stored, and two reads of the
        /// same line need not return the same ID.
        /// </summary>
        [DBFieldProperty(ColumnName = "ItemPurchaseOrderLine_ID", ColumnType = JSON.DB_DECIMAL)]
        public Decimal ItemPurchaseOrderLine_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(Guid.NewGuid());
            }
        }

        /// <summary>
        /// This has no DataMember, so the JSON never fills it. Its value comes through the
        /// secondary-table attribute on ItemPurchaseOrder.Lines.
        /// </summary>
        [DBFieldProperty(ColumnName = "ItemPurchaseOrder_UID", ColumnType = JSON.DB_GUID)]
        public Guid ItemPurchaseOrder_UID { get; set; }

        /// <summary>
        /// This uses the same hash call on the same UID as the header's PurchaseOrder_ID, which is
        /// what ties a line row to its order row by decimal ID.
        /// </summary>
        [DBFieldProperty(ColumnName = "ItemPurchaseOrder_ID", ColumnType = JSON.DB_DECIMAL)]
        public decimal ItemPurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(ItemPurchaseOrder_UID);
            }
        }

        /// <summary>
        /// The quantities and UnitPrice use a literal DECIMAL(18,6) type, allowing six decimal
        /// places, rather than one of the JSON type constants.
        /// </summary>
        [DBFieldProperty(ColumnName = "BillQuantity", ColumnType = "DECIMAL(18,6)")]
        [DataMember(Name = "BillQuantity", IsRequired = false)]
        public decimal BillQuantity { get; set; }

        [DBFieldProperty(ColumnName = "ReceivedQuantity", ColumnType = "DECIMAL(18,6)")]
        [DataMember(Name = "ReceivedQuantity", IsRequired = false)]
        public decimal ReceivedQuantity { get; set; }

        [DBFieldProperty(ColumnName = "UnitPrice", ColumnType = "DECIMAL(18,6)")]
        [DataMember(Name = "UnitPrice", IsRequired = false)]
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// This is a double in C# but DECIMAL(8,2) in the column, which allows up to six integer
        /// digits and two decimals; for example, 12.5 fits.
        /// </summary>
        [DBFieldProperty(ColumnName = "DiscountPercent", ColumnType = "DECIMAL(8,2)")]
        [DataMember(Name = "DiscountPercent")]
        public double DiscountPercent { get; set; }

        /// <summary>
        /// Item_UID holds an ItemLink, and the Item_ID column takes that link's ID member.
        /// </summary>
        [DBFieldProperty(ColumnName = "Item_ID", ColumnType = JSON.DB_DECIMAL, ChildColumnName = "ID")]
        [DataMember(Name = "Item")]
        public ItemLink Item_UID { get; set; }
    }
}
