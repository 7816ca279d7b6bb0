/*
 * Defines the service sales order contract, its paged envelope ServiceSalesOrders, and the link to
 * its ServiceSalesOrderLine rows through a secondary-table mapping on Lines keyed by the order's
 * GUID. ServiceSalesOrder extends BaseSalesOrder but redeclares Terms, Freight and
 * FreightTaxCode_UID with new, so when accessed through this type those three members carry the
 * attributes declared here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Contact;

namespace IXLAVO.JSON_Classes.Sale.Order
{
    [Serializable]
    [DataContract]
    public class ServiceSalesOrders
    {
        [DataMember(Name = "Items")]
        public List<ServiceSalesOrder> Items;
        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;
        /// <summary>
        /// Optional; a missing Count leaves 0.
        /// </summary>
        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    [DBTableProperty(TableName = "ServiceSalesOrder", APIName = "Sale/Order/Service", IncludeInExtract = true, PrimaryKey1 = "ServiceSalesOrder_UID", ParentContainer = typeof(ServiceSalesOrders))]
    public class ServiceSalesOrder : BaseSalesOrder
    {
        [DBFieldProperty(ColumnName = "ServiceSalesOrder_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid ServiceSalesOrder_UID { get; set; }

        [DBFieldProperty(ColumnName = "ServiceSalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal ServiceSalesOrder_ID => JSON.GUIDToLongIntHash(ServiceSalesOrder_UID);

        [DBFieldProperty(ColumnName = "ShipToAddress", ColumnType = "CHAR(255)")]
        [DataMember(Name = "ShipToAddress")]
        public string ShipToAddress { get; set; }

        /// <summary>
        /// Hides the inherited Terms_UID and, unlike SalesOrder's Terms, carries no secondary-table
        /// attribute here; only the JSON member is declared.
        /// </summary>
        [DataMember(Name = "Terms")]
        new public Terms Terms_UID { get; set; }

        /// <summary>
        /// Marked new, so this Freight is a separate value from the hidden inherited one: a
        /// BaseSalesOrder-typed reference reads the other property, not the one set from JSON
        /// through this declaration.
        /// </summary>
        [DBFieldProperty(ColumnName = "Freight", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Freight", IsRequired = false)]
        new public decimal Freight { get; set; }

        [DBFieldProperty(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "FreightTaxCode")]
        new public TaxCodeLink FreightTaxCode_UID { get; set; }

        [DBFieldProperty(ColumnName = "ShippingMethod", ColumnType = "CHAR(20)")]
        [DataMember(Name = "ShippingMethod")]
        public string ShippingMethod { get; set; }

        /// <summary>
        /// The lines are kept as a secondary table of ServiceSalesOrderLine, whose
        /// ServiceSalesOrder_UID key is paired with this order's ServiceSalesOrder_UID column.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(ServiceSalesOrderLine), PrimaryKey1 = "ServiceSalesOrder_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "ServiceSalesOrder_UID")]
        [DataMember(Name = "Lines")]
        public List<ServiceSalesOrderLine> Lines { get; set; }

        [DBFieldProperty(ColumnName = "PromisedDate", ColumnType = "DATETIME")]
        [DataMember(Name = "PromisedDate", IsRequired = false)]
        public DateTime PromisedDate { get; set; }

        [DBFieldProperty(ColumnName = "Comment", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        [DBFieldProperty(ColumnName = "DeliveryStatus", ColumnType = "CHAR(20)")]
        [DataMember(Name = "DeliveryStatus")]
        public string DeliveryStatus { get; set; }

    }
}
