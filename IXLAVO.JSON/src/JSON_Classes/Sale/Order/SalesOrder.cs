/*
 * Defines the general sales order contract and the paged envelope that wraps it. SalesOrders
 * carries one page of Items, a NextPageLink for the following page and an optional Count, and
 * SalesOrder's DBTableProperty names that envelope as its ParentContainer together with the API
 * path and primary key. SalesOrder derives from BaseTable rather than BaseSalesOrder and declares
 * its header fields itself; its single Terms object is mapped to a secondary SalesOrderTerms table
 * keyed by the order's GUID.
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
    public class SalesOrders
    {
        [DataMember(Name = "Items")]
        public List<SalesOrder> Items;
        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;
        /// <summary>
        /// Optional: when the member is absent, Count keeps its default of 0.
        /// </summary>
        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    [DBTableProperty(TableName = "SalesOrder", APIName = "Sale/Order", IncludeInExtract = true, PrimaryKey1 = "SalesOrder_UID", ParentContainer = typeof(SalesOrders))]
    public class SalesOrder : BaseTable
    {
        [DBFieldProperty(ColumnName = "SalesOrder_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid SalesOrder_UID { get; set; }

        /// <summary>
        /// Feeds the SalesOrder_ID column under the property name Invoice_ID. It has no setter and
        /// is recomputed from SalesOrder_UID on each read, so it follows any change to the GUID.
        /// </summary>
        [DBFieldProperty(ColumnName = "SalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Invoice_ID => JSON.GUIDToLongIntHash(SalesOrder_UID);

        [DBFieldProperty(ColumnName = "Number", ColumnType = "CHAR(8)")]
        [DataMember(Name = "Number")]
        public string Number { get; set; }

        [DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date { get; set; }

        [DBFieldProperty(ColumnName = "CustomerPurchaseOrderNumber", ColumnType = "CHAR(20)")]
        [DataMember(Name = "CustomerPurchaseOrderNumber")]
        public string CustomerPurchaseOrderNumber { get; set; }

        /// <summary>
        /// Maps a nested customer link to the single Customer_ID column, with ChildColumnName
        /// naming the link's ID member.
        /// </summary>
        [DBFieldProperty(ColumnName = "Customer_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Customer")]
        public CustomerLink Customer_UID { get; set; }

        /// <summary>
        /// Unlike the plain columns, Terms is one nested object sent to the SalesOrderTerms
        /// secondary table, whose Terms_UID key is paired with this order's SalesOrder_UID column.
        /// </summary>
        [DataMember(Name = "Terms")]
        [DBSecondaryTableProperty(Type = typeof(Terms), TableName = "SalesOrderTerms", PrimaryKey1 = "Terms_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "SalesOrder_UID")]
        public Terms Terms_UID { get; set; }

        [DBFieldProperty(ColumnName = "IsTaxInclusive", ColumnType = "BOOLEAN")]
        [DataMember(Name = "IsTaxInclusive")]
        public bool IsTaxInclusive { get; set; }

        /// <summary>
        /// DECIMAL(13,2) gives 13 digits with 2 after the point, so the largest storable amount is
        /// 99,999,999,999.99; the money fields below use the same column type. If the JSON omits
        /// SubTotal, it stays 0.
        /// </summary>
        [DBFieldProperty(ColumnName = "SubTotal", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "SubTotal", IsRequired = false)]
        public decimal SubTotal { get; set; }

        [DBFieldProperty(ColumnName = "Freight", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Freight", IsRequired = false)]
        public decimal Freight { get; set; }

        [DBFieldProperty(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "FreightTaxCode")]
        public TaxCodeLink FreightTaxCode_UID { get; set; }
                
        [DBFieldProperty(ColumnName = "TotalTax", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "TotalTax", IsRequired = false)]
        public decimal TotalTax { get; set; }

        [DBFieldProperty(ColumnName = "TotalAmount", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "TotalAmount", IsRequired = false)]
        public decimal TotalAmount { get; set; }

        [DBFieldProperty(ColumnName = "Category_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Category")]
        public CategoryLink Category_UID { get; set; }

        [DBFieldProperty(ColumnName = "SalesPerson_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "SalesPerson")]
        public EmployeeLink SalesPerson_UID { get; set; }

        [DBFieldProperty(ColumnName = "JournalMemo", ColumnType = "CHAR(255)")]
        [DataMember(Name = "JournalMemo")]
        public string JournalMemo { get; set; }

        [DBFieldProperty(ColumnName = "ReferralSource", ColumnType = "CHAR(20)")]
        [DataMember(Name = "ReferralSource")]
        public string ReferralSource { get; set; }
        
        /// <summary>
        /// AppliedToDate and BalanceDueAmount are carried as received; nothing here derives either
        /// one from TotalAmount.
        /// </summary>
        [DBFieldProperty(ColumnName = "AppliedToDate", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "AppliedToDate", IsRequired = false)]
        public decimal AppliedToDate { get; set; }

        [DBFieldProperty(ColumnName = "BalanceDueAmount", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "BalanceDueAmount", IsRequired = false)]
        public decimal BalanceDueAmount { get; set; }
        
        [DBFieldProperty(ColumnName = "Status", ColumnType = "CHAR(20)")]
        [DataMember(Name = "Status")]
        public string Status { get; set; }
                
        /// <summary>
        /// If the JSON omits it, it stays at DateTime.MinValue rather than null, because DateTime
        /// cannot be null.
        /// </summary>
        [DBFieldProperty(ColumnName = "LastPaymentDate", ColumnType = "DATETIME")]
        [DataMember(Name = "LastPaymentDate", IsRequired = false)]
        public DateTime LastPaymentDate { get; set; }

        [DBFieldProperty(ColumnName = "OrderType", ColumnType = "CHAR(20)")]
        [DataMember(Name = "OrderType")]
        public string OrderType { get; set; }

    }
}
