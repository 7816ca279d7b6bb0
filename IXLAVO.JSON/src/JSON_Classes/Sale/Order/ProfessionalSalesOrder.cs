/*
 * Defines the professional sales order contract and the paged envelope it arrives in.
 * ProfessionalSalesOrders holds one page of Items with a NextPageLink to the following page, and
 * the order's DBTableProperty names that envelope as its ParentContainer alongside the API path
 * and primary key. Each order's Lines list is marked as a secondary table of
 * ProfessionalSalesOrderLine rows keyed by the order's GUID.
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
    public class ProfessionalSalesOrders
    {
        [DataMember(Name = "Items")]
        public List<ProfessionalSalesOrder> Items;
        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;
        /// <summary>
        /// IsRequired = false lets a page omit Count; the field then stays at its default of 0.
        /// </summary>
        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    [DBTableProperty(TableName = "ProfessionalSalesOrder", APIName = "Sale/Order/Professional", IncludeInExtract = true, PrimaryKey1 = "ProfessionalSalesOrder_UID", ParentContainer = typeof(ProfessionalSalesOrders))]
    public class ProfessionalSalesOrder : BaseSalesOrder
    {
        [DBFieldProperty(ColumnName = "ProfessionalSalesOrder_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid ProfessionalSalesOrder_UID { get; set; }

        [DBFieldProperty(ColumnName = "ProfessionalSalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal ProfessionalSalesOrder_ID => JSON.GUIDToLongIntHash(ProfessionalSalesOrder_UID);

        /// <summary>
        /// Marked new, so it hides the same-named inherited member; a BaseSalesOrder-typed
        /// reference reaches the inherited property, which is a separate value, and this
        /// declaration carries no DB attribute.
        /// </summary>
        [DataMember(Name = "Terms")]
        new public Terms Terms_UID { get; set; }

        [DBSecondaryTableProperty(Type = typeof(ProfessionalSalesOrderLine), PrimaryKey1 = "ProfessionalSalesOrder_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "ProfessionalSalesOrder_UID")]
        [DataMember(Name = "Lines")]
        public List<ProfessionalSalesOrderLine> Lines { get; set; }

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
