namespace IXLAVO.JSON_Classes.Sale.Order
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	using IXLAVO.JSON_Classes.Common;
	using IXLAVO.JSON_Classes.Contact;
	using IXLAVO.JSON_Classes.General_Ledger;

	/// <summary>
	/// Base class for item and miscellaneous sales order
	/// </summary>
	[DataContract]
	[Serializable]
	public abstract class BaseSalesOrder : BaseTable
	{
		/// <summary>
		/// The order number
		/// </summary>
		[DataMember(Name = "Number")]
		[DBFieldProperty(ColumnName = "Number", ColumnType = "CHAR(8)")]
		public string Number { get; set; }

		/// <summary>
		/// The order date
		/// </summary>
		[DataMember(IsRequired = false, Name = "Date")]
		[DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
		public DateTime Date { get; set; }

		/// <summary>
		/// The customer's purchase order number
		/// </summary>
		[DataMember(Name = "CustomerPurchaseOrderNumber")]
		[DBFieldProperty(ColumnName = "CustomerPurchaseOrderNumber", ColumnType = "CHAR(20)")]
		public string CustomerPurchaseOrderNumber { get; set; }

		/// <summary>
		/// The customer UID
		/// </summary>
		[DataMember(Name = "Customer")]
		[DBFieldProperty(ColumnName = "Customer_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public CustomerLink Customer_UID { get; set; }

		/// <summary>
		/// The invoice total amount is tax-inclusive
		/// </summary>
		[DataMember(Name = "IsTaxInclusive")]
		[DBFieldProperty(ColumnName = "IsTaxInclusive", ColumnType = "BOOLEAN")]
		public bool IsTaxInclusive { get; set; }

		/// <summary>
		/// The total sales, not including own freight sales tax. 
		/// </summary>
		[DataMember(IsRequired = false, Name = "SubTotal")]
		[DBFieldProperty(ColumnName = "SubTotal", ColumnType = "DECIMAL(13,2)")]
		public decimal SubTotal { get; set; }

		/// <summary>
		/// The total tax amount
		/// </summary>
		[DataMember(IsRequired = false, Name = "TotalTax")]
		[DBFieldProperty(ColumnName = "TotalTax", ColumnType = "DECIMAL(13,2)")]
		public decimal TotalTax { get; set; }

		/// <summary>
		/// The total amount
		/// </summary>
		[DataMember(IsRequired = false, Name = "TotalAmount")]
		[DBFieldProperty(ColumnName = "TotalAmount", ColumnType = "DECIMAL(13,2)")]
		public decimal TotalAmount { get; set; }

		/// <summary>
		/// The invoice category UID
		/// </summary>
		[DataMember(Name = "Category")]
		[DBFieldProperty(ColumnName = "Category_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public CategoryLink Category_UID { get; set; }

		/// <summary>
		/// The salesperson UID
		/// </summary>
		[DataMember(Name = "SalesPerson")]
		[DBFieldProperty(ColumnName = "SalesPerson_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public EmployeeLink SalesPerson_UID { get; set; }

		/// <summary>
		/// The journal memo
		/// </summary>
		[DataMember(Name = "JournalMemo")]
		[DBFieldProperty(ColumnName = "JournalMemo", ColumnType = "CHAR(255)")]
		public string JournalMemo { get; set; }

		/// <summary>
		/// The Referral Source
		/// </summary>
		[DataMember(Name = "ReferralSource")]
		[DBFieldProperty(ColumnName = "ReferralSource", ColumnType = "CHAR(20)")]
		public string ReferralSource { get; set; }

		/// <summary>
		/// The applied amount to data
		/// </summary>
		[DataMember(IsRequired = false, Name = "AppliedToDate")]
		[DBFieldProperty(ColumnName = "AppliedToDate", ColumnType = "DECIMAL(13,2)")]
		public decimal AppliedToDate { get; set; }

		/// <summary>
		/// The balance due amount
		/// </summary>
		[DataMember(IsRequired = false, Name = "BalanceDueAmount")]
		[DBFieldProperty(ColumnName = "BalanceDueAmount", ColumnType = "DECIMAL(13,2)")]
		public decimal BalanceDueAmount { get; set; }

		/// <summary>
		/// The status of the document
		/// </summary>
		[DataMember(Name = "Status")]
		[DBFieldProperty(ColumnName = "Status", ColumnType = "CHAR(20)")]
		public string Status { get; set; }

		/// <summary>
		/// The date of the last payment
		/// </summary>
		[DataMember(IsRequired = false, Name = "LastPaymentDate")]
		[DBFieldProperty(ColumnName = "LastPaymentDate", ColumnType = "DATETIME")]
		public DateTime LastPaymentDate { get; set; }
	}

	/// <summary>
	/// Base class for item and miscellaneous sales order line
	/// </summary>
	[DataContract]
	[Serializable]
	public abstract class BaseSalesOrderLine
	{
		/// <summary>
		/// The line row ID
		/// </summary>
		[DataMember(Name = "RowID")]
		[DBFieldProperty(ColumnName = "RowID", ColumnType = "INTEGER")]
		public int RowID { get; set; }

		/// <summary>
		/// The line type
		/// </summary>
		[DataMember(Name = "Type")]
		[DBFieldProperty(ColumnName = "Type", ColumnType = "CHAR(20)")]
		public string Type { get; set; }

		/// <summary>
		/// The line description
		/// </summary>
		[DataMember(Name = "Description")]
		[DBFieldProperty(ColumnName = "Description", ColumnType = "CHAR(255)")]
		public string Description { get; set; }

		/// <summary>
		/// The line total amount.
		/// </summary>
		[DataMember(IsRequired = false, Name = "Total")]
		[DBFieldProperty(ColumnName = "Total", ColumnType = "DECIMAL(13,2)")]
		public decimal Total { get; set; }

		/// <summary>
		/// The row version
		/// </summary>
		[DataMember(Name = "RowVersion")]
		[DBFieldProperty(ColumnName = "RowVersion", ColumnType = "DOUBLE")]
		public string RowVersion { get; set; }
	}

	/// <summary>
	/// Container for ItemSalesOrder objects.
	/// </summary>
	[DataContract]
	[Serializable]
	public class ItemSalesOrders
	{
		/// <summary>
		/// A list of sale order
		/// </summary>
		[DataMember(Name = "Items")]
		public List<ItemSalesOrder> Items;

		/// <summary>
		/// The server-side URL for retrieving remaining entries in the collection.
		/// </summary>
		[DataMember(Name = "NextPageLink")]
		public string NextPageLink;

		/// <summary>
		/// A count of the number of entries in this page.
		/// </summary>
		[DataMember(IsRequired = false, Name = "Count")]
		public int Count;
	}

	/// <summary>
	/// Item sales order data.the specific Item Sale Order which struct BaseSalesOrder. 
	/// </summary>
	[DBTableProperty(TableName="ItemSalesOrder", APIName="Sale/Order/Item", IncludeInExtract = true, ParentContainer = typeof(ItemSalesOrders), PrimaryKey1 = "ItemSalesOrder_UID")]
	public class ItemSalesOrder : BaseSalesOrder
	{
		/// <summary>
		/// The order UID
		/// </summary>
		[DataMember(Name = "UID")]
		[DBFieldProperty(ColumnName = "ItemSalesOrder_UID", ColumnType = "GUID")]
		public Guid ItemSalesOrder_UID { get; set; }

		/// <summary>
		/// The order ID
		/// </summary>
		[DBFieldProperty(ColumnName = "ItemSalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal ItemSalesOrder_ID => JSON.GUIDToLongIntHash(this.ItemSalesOrder_UID);

		/// <summary>
		/// The invoice shipping address
		/// </summary>
		[DataMember(Name = "ShipToAddress")]
        [DBFieldProperty(ColumnName = "ShipToAddress", ColumnType = "CHAR(255)")]
		public string ShipToAddress { get; set; }

		/// <summary>
		/// The invoice terms
		/// </summary>
		[DataMember(Name = "Terms")]
		public Terms Terms_UID { get; set; }

		/// <summary>
		/// Freight amount
		/// </summary>
		[DataMember(IsRequired = false, Name = "Freight")]
		[DBFieldProperty(ColumnName = "Freight", ColumnType = "DECIMAL(13,2)")]
		public decimal Freight { get; set; }

		/// <summary>
		/// The freight tax code UID, if the invoice is taxable.  
		/// </summary>
		[DataMember(Name = "FreightTaxCode")]
		[DBFieldProperty(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public TaxCodeLink FreightTaxCode_UID { get; set; }

		/// <summary>
		/// The shipping method.
		/// </summary>
		[DataMember(Name = "ShippingMethod")]
		[DBFieldProperty(ColumnName = "ShippingMethod", ColumnType = "CHAR(20)")]
		public string ShippingMethod { get; set; }

		/// <summary>
		/// Container for the order lines of type <see cref="ItemSalesOrderLine"/>
		/// </summary>
		[DataMember(Name = "Lines")]
		[DBSecondaryTableProperty(Type = typeof(ItemSalesOrderLine), 
			PrimaryKey1 = "ItemSalesOrder_UID", 
			PrimaryKey1Value = "ItemSalesOrder_UID", 
			PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column)]
		public List<ItemSalesOrderLine> Lines { get; set; }

		/// <summary>
		/// The sales order promised date
		/// </summary>
		[DataMember(IsRequired = false, Name = "PromisedDate")]
		[DBFieldProperty(ColumnName = "PromisedDate", ColumnType = "DATETIME")]
		public DateTime PromisedDate { get; set; }

		/// <summary>
		/// The sales order comment
		/// </summary>
		[DataMember(Name = "Comment")]
		[DBFieldProperty(ColumnName = "Comment", ColumnType = "CHAR(255)")]
		public string Comment { get; set; }

		/// <summary>
		/// The sales order delivery status
		/// </summary>
		[DataMember(Name = "DeliveryStatus")]
		[DBFieldProperty(ColumnName = "DeliveryStatus", ColumnType = "CHAR(20)")]
		public string DeliveryStatus { get; set; }
	}

	/// <summary>
	/// Item sales order line
	/// </summary>
	[DBTableProperty(TableName="ItemSalesOrderLine",IncludeInExtract = true)]	
	public class ItemSalesOrderLine : BaseSalesOrderLine
	{
		/// <summary>
		/// The order UID
		/// </summary>
		[DBFieldProperty(ColumnName = "ItemSalesOrder_UID", ColumnType = "GUID")]
		public Guid ItemSalesOrder_UID { get; set; }

		/// <summary>
		/// The order ID
		/// </summary>
		[DBFieldProperty(ColumnName = "ItemSalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal ItemSalesOrder_ID => JSON.GUIDToLongIntHash(this.ItemSalesOrder_UID);

		/// <summary>
		/// The line sales quantity
		/// </summary>
		[DataMember(IsRequired = false, Name = "ShipQuantity")]
		[DBFieldProperty(ColumnName = "ShipQuantity", ColumnType = "DECIMAL(18,6)")]
		public decimal ShipQuantity { get; set; }

		/// <summary>
		/// The item unit price.
		/// </summary>
		/// <remarks> Optional, for type <see cref="BaseInvoice.LineType.Item"/> only.</remarks>
		[DataMember(IsRequired = false, Name = "UnitPrice")]
		[DBFieldProperty(ColumnName = "UnitPrice", ColumnType = "DECIMAL(18,6)")]
		public decimal UnitPrice { get; set; }

		/// <summary>
		/// The item discount in percent.
		/// </summary>
		/// <remarks> Optional, for type <see cref="BaseInvoice.LineType.Item"/> only.</remarks>
		[DataMember(IsRequired = false, Name = "DiscountPercent")]
		[DBFieldProperty(ColumnName = "DiscountPercent", ColumnType = "DECIMAL(5,2)")]
		public decimal DiscountPercent { get; set; }

		/// <summary>
		///  The item for this invoice line, if the invoice has a non-nil Item UID.
		/// </summary>
		/// <remarks>Required, for type <see cref="BaseInvoice.LineType.Item"/> only.</remarks>
		[DataMember(Name = "Item")]
		[DBFieldProperty(ColumnName = "Item_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public IXLAVO.JSON_Classes.Inventory.ItemLink Item { get; set; }

		/// <summary>
		/// The optional job UID.
		/// </summary>
		/// <remarks> Optional to all type.</remarks>
		[DataMember(Name = "Job")]
		[DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public JobLink Job { get; set; }

		/// <summary>
		/// The tax code UID.
		/// </summary>
		/// <remarks> Optional to all type.</remarks>
		[DataMember(Name = "TaxCode")]
		[DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public TaxCodeLink TaxCode { get; set; }
	}
}
