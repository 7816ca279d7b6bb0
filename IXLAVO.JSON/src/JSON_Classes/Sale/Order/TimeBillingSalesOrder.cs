/*
 * Defines the time-billing sales order contract and its paged envelope TimeBillingSalesOrders,
 * whose Items, NextPageLink and optional Count make up one page. The order's DBTableProperty
 * points back at that envelope as ParentContainer, and its Lines list is mapped as a secondary
 * table of TimeBillingSalesOrderLine rows keyed by the order's GUID. On top of BaseSalesOrder it
 * redeclares Terms, Freight and FreightTaxCode_UID with new, so each of these holds a value
 * separate from the inherited member it hides.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.Inventory;

namespace IXLAVO.JSON_Classes.Sale.Order
{
    [Serializable]
    [DataContract]
    public class TimeBillingSalesOrders
    {
        [DataMember(Name = "Items")]
        public List<TimeBillingSalesOrder> Items;
        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;
        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    [DBTableProperty(TableName = "TimeBillingSalesOrder", APIName = "Sale/Order/TimeBilling", IncludeInExtract = true, PrimaryKey1 = "TimeBillingSalesOrder_UID", ParentContainer = typeof(TimeBillingSalesOrders))]
    public class TimeBillingSalesOrder : BaseSalesOrder
    {
        [DBFieldProperty(ColumnName = "TimeBillingSalesOrder_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid TimeBillingSalesOrder_UID { get; set; }

        /// <summary>
        /// Has no setter and is recomputed from TimeBillingSalesOrder_UID on every read; change the
        /// GUID and this DECIMAL(28,0) key changes with it.
        /// </summary>
        [DBFieldProperty(ColumnName = "TimeBillingSalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal TimeBillingSalesOrder_ID => JSON.GUIDToLongIntHash(TimeBillingSalesOrder_UID);
                
        [DBFieldProperty(ColumnName = "ShipToAddress", ColumnType = "CHAR(255)")]
        [DataMember(Name = "ShipToAddress")]
        public string ShipToAddress { get; set; }

        [DataMember(Name = "Terms")]
        new public Terms Terms_UID { get; set; }

        [DBFieldProperty(ColumnName = "Freight", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Freight", IsRequired = false)]
        new public decimal Freight { get; set; }

        /// <summary>
        /// The new modifier gives a second, separate FreightTaxCode_UID; code holding the order as
        /// a BaseSalesOrder sees the hidden inherited link, not this one.
        /// </summary>
        [DBFieldProperty(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "FreightTaxCode")]
        new public TaxCodeLink FreightTaxCode_UID { get; set; }

        [DBFieldProperty(ColumnName = "Comment", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        [DBFieldProperty(ColumnName = "ShippingMethod", ColumnType = "CHAR(20)")]
        [DataMember(Name = "ShippingMethod")]
        public string ShippingMethod { get; set; }

        /// <summary>
        /// Optional; if omitted, it stays DateTime.MinValue.
        /// </summary>
        [DBFieldProperty(ColumnName = "PromisedDate", ColumnType = "DATETIME")]
        [DataMember(Name = "PromisedDate", IsRequired = false)]
        public DateTime PromisedDate { get; set; }

        [DBFieldProperty(ColumnName = "DeliveryStatus", ColumnType = "CHAR(20)")]
        [DataMember(Name = "DeliveryStatus")]
        public string DeliveryStatus { get; set; }

        /// <summary>
        /// Pairs each TimeBillingSalesOrderLine's TimeBillingSalesOrder_UID key with this order's
        /// TimeBillingSalesOrder_UID column; the line class also reads that key from its own JSON
        /// "UID" member.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(TimeBillingSalesOrderLine), PrimaryKey1 = "TimeBillingSalesOrder_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value =  "TimeBillingSalesOrder_UID")]
        [DataMember(Name = "Lines")]
        public List<TimeBillingSalesOrderLine> Lines { get; set; }

    }

   
}
