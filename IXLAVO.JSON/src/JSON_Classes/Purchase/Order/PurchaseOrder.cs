/*
 * Maps purchase order JSON onto extract tables. It covers a full purchase order with its totals
 * and terms, a small link record that references an order, and paged service purchase orders whose
 * lines go to a secondary table. Every class is a DataContract, so only DataMember members come
 * from JSON. The *_ID columns carry no DataMember and are computed from the matching GUID each
 * time they are read. A service order's ServicePurchaseOrder_UID is named as the key source for
 * each of its line rows.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.General_Ledger;

namespace IXLAVO.JSON_Classes.Purchase.Order
{
    /// <summary>
    /// Keyed on PurchaseOrder_UID and fetched from the Purchase/Order API, in pages held by
    /// PurchaseOrders.
    /// </summary>
    [DataContract, Serializable, DBTableProperty(TableName = "PurchaseOrder", APIName = "Purchase/Order", IncludeInExtract = true, PrimaryKey1 = "PurchaseOrder_UID", ParentContainer = typeof(PurchaseOrders))]
    public class PurchaseOrder : IXLAVO.JSON_Classes.Common.BaseTable
    {
        [DataMember(Name = "UID"), DBFieldProperty(ColumnName = "PurchaseOrder_UID", ColumnType = "GUID")]
        public Guid PurchaseOrder_UID { get; set; }

        [DBFieldProperty(ColumnName = "PurchaseOrder_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal PurchaseOrder_ID { get { return JSON.GUIDToLongIntHash(PurchaseOrder_UID); } }

        [DataMember(Name = "Number"), DBFieldProperty(ColumnName = "PurchaseOrderNumber", ColumnType = "CHAR(8)")]
        public string PurchaseOrderNumber { get; set; }

        /// <summary>
        /// IsRequired = false lets the date be missing from the JSON; the property then keeps
        /// default(DateTime) rather than failing the read.
        /// </summary>
        [DataMember(Name = "Date", IsRequired = false), DBFieldProperty(ColumnName = "PurchaseOrderDate", ColumnType = "DATETIME")]
        public DateTime PurchaseOrderDate { get; set; }

        [DataMember(Name = "SupplierInvoiceNumber"), DBFieldProperty(ColumnName = "SupplierInvoiceNumber", ColumnType = "CHAR(20)")]
        public string SupplierInvoiceNumber { get; set; }

        [DataMember(Name = "Supplier"), DBFieldProperty(ColumnName = "Supplier_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        public SupplierLink Supplier_UID { get; set; }

        [DataMember(Name = "ShipToAddress"), DBFieldProperty(ColumnName = "ShipToAddress", ColumnType = "CHAR(255)")]
        public string ShipToAddress { get; set; }

        /// <summary>
        /// Terms go to their own table instead of a column. Each terms row is keyed Terms_UID, with
        /// the value taken from this order's PurchaseOrder_UID.
        /// </summary>
        [DataMember(Name = "Terms"), DBSecondaryTableProperty(TableName = "PurchaseOrderTermsO", Type = typeof(Terms),
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "PurchaseOrder_UID",
            PrimaryKey1 = "Terms_UID" )]
        public Terms Terms_UID { get; set; }

        [DataMember(Name = "IsTaxInclusive"), DBFieldProperty(ColumnName = "IsTaxInclusive", ColumnType = "BOOLEAN")]
        public bool IsTaxInclusive { get; set; }

        [DataMember(Name = "IsReportable"), DBFieldProperty(ColumnName = "IsReportable", ColumnType = "BOOLEAN")]
        public bool IsReportable { get; set; }

        /// <summary>
        /// These money columns are DECIMAL(13,2), while a C# decimal can carry more places; no
        /// rounding to that scale is done here.
        /// </summary>
        [DataMember(Name = "SubTotal", IsRequired = false), DBFieldProperty(ColumnName = "SubTotal", ColumnType = "DECIMAL(13,2)")]
        public decimal SubTotal { get; set; }

        [DataMember(Name = "Freight", IsRequired = false), DBFieldProperty(ColumnName = "Freight", ColumnType = "DECIMAL(13,2)")]
        public decimal Freight { get; set; }

        /// <summary>
        /// Only the linked tax code's ID member, named by ChildColumnName, is written to
        /// FreightTaxCode_ID.
        /// </summary>
        [DataMember(Name = "FreightTaxCode"), DBFieldProperty(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        public TaxCodeLink FreightTaxCode_UID { get; set; }

        [DataMember(Name = "TotalTax", IsRequired = false), DBFieldProperty(ColumnName = "TotalTax", ColumnType = "DECIMAL(13,2)")]
        public decimal TotalTax { get; set; }

        [DataMember(Name = "TotalAmount", IsRequired = false), DBFieldProperty(ColumnName = "TotalAmount", ColumnType = "DECIMAL(13,2)")]
        public decimal TotalAmount { get; set; }

        [DataMember(Name = "Category"), DBFieldProperty(ColumnName = "Category_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        public CategoryLink Category_UID { get; set; }

        [DataMember(Name = "JournalMemo"), DBFieldProperty(ColumnName = "JournalMemo", ColumnType = "CHAR(255)")]
        public string JournalMemo { get; set; }

        [DataMember(Name = "AppliedToDate", IsRequired = false), DBFieldProperty(ColumnName = "AppliedToDate", ColumnType = "DECIMAL(13,2)")]
        public decimal AppliedToDate { get; set; }

        [DataMember(Name = "BalanceDueAmount", IsRequired = false), DBFieldProperty(ColumnName = "BalanceDueAmount", ColumnType = "DECIMAL(13,2)")]
        public decimal BalanceDueAmount { get; set; }

        [DataMember(Name = "Status"), DBFieldProperty(ColumnName = "Status", ColumnType = "CHAR(20)")]
        public string Status { get; set; }

        [DataMember(Name = "LastPaymentDate", IsRequired = false), DBFieldProperty(ColumnName = "LastPaymentDate", ColumnType = "DATETIME")]
        public DateTime LastPaymentDate { get; set; }

        [DataMember(Name = "OrderType"), DBFieldProperty(ColumnName = "OrderType", ColumnType = "CHAR(20)")]
		public string	OrderType { get; set; }
    }

	/// <summary>
	/// A reference to a purchase order as it appears inside other records. It has no
	/// DBTableProperty of its own, and its ID is derived from its UID the same way as on
	/// PurchaseOrder.
	/// </summary>
	[DataContract, Serializable]
	public class PurchaseOrderLink
	{
        [DataMember(Name = "UID"), DBFieldProperty(ColumnName = "PurchaseOrder_UID", ColumnType = "GUID")]
        public Guid PurchaseOrder_UID { get; set; }

        [DBFieldProperty(ColumnName = "PurchaseOrder_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal PurchaseOrder_ID { get { return JSON.GUIDToLongIntHash(PurchaseOrder_UID); } }

        [DataMember(Name = "Number"), DBFieldProperty(ColumnName = "Number", ColumnType = "CHAR(8)")]
        public string PurchaseOrderNumber { get; set; }

        [DataMember(Name = "URI"), DBFieldProperty(ColumnName = "URI", ColumnType = "CHAR(255)")]
        public string URI { get; set; }
    }

	/// <summary>
	/// One page of service purchase orders, following the same Items, NextPageLink and Count layout
	/// as the other containers.
	/// </summary>
	[DataContract, Serializable]
	public class ServicePurchaseOrders
	{
		[DataMember(Name = "Items")]
		public List<ServicePurchaseOrder> Items;

		[DataMember(Name = "NextPageLink")]
		public string NextPageLink;

		[DataMember(Name = "Count", IsRequired = false)]
		public int Count;
	}

	/// <summary>
	/// Keyed on ServicePurchaseOrder_UID.
	/// </summary>
	[DataContract, Serializable, DBTableProperty(TableName = "ServicePurchaseOrderO",APIName = "Purchase/Order/Service", IncludeInExtract = true, PrimaryKey1 = "ServicePurchaseOrder_UID", ParentContainer = typeof(ServicePurchaseOrders))]
	public class ServicePurchaseOrder : BasePurchaseOrder
	{
		/// <summary>
		/// Maps the JSON "UID" and is the key this order's Lines mapping hands to each line row.
		/// </summary>
		[DataMember(Name = "UID"), DBFieldProperty(ColumnName = "ServicePurchaseOrder_UID", ColumnType = "GUID")]
		public Guid ServicePurchaseOrder_UID { get; set; }

		[DBFieldProperty(ColumnName = "ServicePurchaseOrder_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal ServicePurchaseOrder_ID { get { return JSON.GUIDToLongIntHash(ServicePurchaseOrder_UID); } }

		[DataMember(Name = "ShipToAddress"), DBFieldProperty(ColumnName = "ShipToAddress", ColumnType = "CHAR(255)")]
		public string ShipToAddress { get; set; }

		[DataMember(Name = "Freight", IsRequired = false), DBFieldProperty(ColumnName = "Freight", ColumnType = "DECIMAL(13,2)")]
		public decimal Freight { get; set; }

		[DataMember(Name = "FreightTaxCode"), DBFieldProperty(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public TaxCodeLink FreightTaxCode_UID { get; set; }

		[DataMember(Name = "ShippingMethod"), DBFieldProperty(ColumnName = "ShippingMethod", ColumnType = "CHAR(255)")]
		public string ShippingMethod { get; set; }

		[DataMember(Name = "OrderDeliveryStatus"), DBFieldProperty(ColumnName = "OrderDeliveryStatus", ColumnType = "CHAR(20)")]
		public string OrderDeliveryStatus { get; set; }

		/// <summary>
		/// Each line row's ServicePurchaseOrder_UID key is filled from this order's
		/// ServicePurchaseOrder_UID column, tying lines to their order in the extract.
		/// </summary>
		[DataMember(Name = "Lines"), DBSecondaryTableProperty(Type = typeof(ServicePurchaseOrderLine),
			PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "ServicePurchaseOrder_UID",
			PrimaryKey1 ="ServicePurchaseOrder_UID" )]
		public List<ServicePurchaseOrderLine> Lines { get; set; }
	}

	[DataContract, Serializable, DBTableProperty(TableName = "ServicePurchaseOrderLineO", IncludeInExtract = true)]
	public class ServicePurchaseOrderLine : BasePurchaseOrderLine
	{
		[DBFieldProperty(ColumnName = "ServicePurchaseOrderLine_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal ServicePurchaseOrderLine_ID { get { return JSON.GUIDToLongIntHash(Guid.NewGuid()); } }

		/// <summary>
		/// A line's own JSON "UID" is read into ServicePurchaseOrder_UID, the same column the
		/// parent's Lines mapping names as the line key.
		/// </summary>
		[DataMember(Name = "UID"), DBFieldProperty(ColumnName = "ServicePurchaseOrder_UID", ColumnType = "GUID")]
		public Guid ServicePurchaseOrder_UID { get; set; }

		[DBFieldProperty(ColumnName = "ServicePurchaseOrder_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal ServicePurchaseOrder_ID { get { return JSON.GUIDToLongIntHash(ServicePurchaseOrder_UID); } }

		/// <summary>
		/// The account link fills Account_ID from the link's ID member; any other link fields are
		/// not written as columns here.
		/// </summary>
		[DataMember(Name = "Account"), DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public AccountLink Account_UID { get; set; }
	}
}
