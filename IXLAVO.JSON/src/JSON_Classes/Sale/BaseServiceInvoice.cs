namespace IXLAVO.JSON_Classes.Sale
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	/// <summary>
	/// Link from a time billing invoice to its sales order. TimeBillingInvoice.Order maps this link
	/// to its SalesOrder_ID column through ChildColumnName "SalesOrder_ID", so renaming the
	/// SalesOrder_ID property below breaks that mapping. Only SalesOrder_UID, Number and URI carry
	/// DataMember, so only those three are filled from the service payload.
	/// </summary>
	[DataContract]
	[Serializable]
	public class SalesOrderLink
	{
		/// <summary>
		/// This property has no DataMember, so deserialization never sets it. Code that stores the
		/// link must copy the owning invoice's UID in here first. If it doesn't, the row keeps the
		/// default Guid and the TimeBillingInvoice_ID hash derived from it.
		/// </summary>
		[DBFieldProperty(ColumnName = "TimeBillingInvoice_UID", ColumnType = "GUID")]
		public Guid TimeBillingInvoice_UID { get; set; }

		/// <summary>
		/// This value is recomputed from TimeBillingInvoice_UID on every read and holds no state of
		/// its own, so changing the UID changes the ID. The cast widens the long hash to decimal,
		/// and DECIMAL(28,0) holds any long without loss. The column is chosen by ColumnName, not
		/// by the property name, which lacks the underscore the other _ID properties use. The same
		/// GUID always yields the same ID, so it matches the TimeBillingInvoice_ID stored for the
		/// invoice and its lines.
		/// </summary>
		[DBFieldProperty(ColumnName = "TimeBillingInvoice_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal TimeBillingInvoiceID => JSON.GUIDToLongIntHash(this.TimeBillingInvoice_UID);

		/// <summary>
		/// The sale order UID
		/// </summary>
		[DataMember(Name = "UID")]
		[DBFieldProperty(ColumnName = "SalesOrder_UID", ColumnType = "GUID")]
		public Guid SalesOrder_UID { get; set; }

		/// <summary>
		/// The sale order header ID
		/// </summary>
		[DBFieldProperty(ColumnName = "SalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal SalesOrder_ID => JSON.GUIDToLongIntHash(this.SalesOrder_UID);


		/// <summary>
		/// The order number
		/// </summary>
		[DataMember(Name = "Number")]
		[DBFieldProperty(ColumnName = "Number", ColumnType = "CHAR(8)")]
		public string Number { get; set; }

		/// <summary>
		/// The web URL of the linked document
		/// </summary>
		[DataMember(Name = "URI")]
		[DBFieldProperty(ColumnName = "URI", ColumnType = "CHAR(255)")]
		public string URI { get; set; }
	}

	/// <summary>
	/// Sale invoice paging list
	/// </summary>
	[DataContract]
	[Serializable]
	public class ServiceInvoices
	{
		/// <summary>
		/// A list of invoice entries.
		/// </summary>
		[DataMember(Name = "Items")]
		public List<ServiceInvoice> Items;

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
	/// Service invoice
	/// </summary>
	[DataContract]
	[Serializable]
	[DBTableProperty(
		TableName = "ServiceInvoice",
		APIName = "Sale/Invoice/Service",
		IncludeInExtract = true,
		ParentContainer = typeof(ServiceInvoices),
		PrimaryKey1 = "ServiceInvoice_UID")]
	public class ServiceInvoice : BaseInvoice
	{
		/// <summary>
		/// The invoice UID
		/// </summary>
		[DataMember(Name = "UID")]
		[DBFieldProperty(ColumnName = "ServiceInvoice_UID", ColumnType = "GUID")]
		public Guid ServiceInvoice_UID { get; set; }

		/// <summary>
		/// The invoice ID
		/// </summary>
		[DBFieldProperty(ColumnName = "ServiceInvoice_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal ServiceInvoice_ID => JSON.GUIDToLongIntHash(this.ServiceInvoice_UID);

		/// <summary>
		/// The invoice promised date
		/// </summary>
		[DataMember(IsRequired = false, Name = "PromisedDate")]
		[DBFieldProperty(ColumnName = "PromisedDate", ColumnType = "DATETIME")]
		public DateTime PromisedDate { get; set; }

		/// <summary>
		/// The invoice shipping address
		/// </summary>
		[DataMember(Name = "ShipToAddress")]
		[DBFieldProperty(ColumnName = "ShipToAddress", ColumnType = "CHAR(255)")]
		public string ShipToAddress { get; set; }

		/// <summary>
		/// Container for the invoice lines of type <see cref="ServiceInvoiceLine"/>.
		/// </summary>
		[DataMember(Name = "Lines")]
		[DBSecondaryTableProperty(
			Type = typeof(ServiceInvoiceLine),
			PrimaryKey1 = "ServiceInvoice_UID",
			PrimaryKey1Value = "ServiceInvoice_UID",
			PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column)]
		public List<ServiceInvoiceLine> Lines { get; set; }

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
		public IXLAVO.JSON_Classes.General_Ledger.TaxCodeLink FreightTaxCode_UID { get; set; }

		/// <summary>
		/// The shipping method.
		/// </summary>
		[DataMember(Name = "ShippingMethod")]
		[DBFieldProperty(ColumnName = "ShippingMethod", ColumnType = "CHAR(255)")]
		public string ShippingMethod { get; set; }

		/// <summary>
		/// An optional comment.
		/// </summary>
		[DataMember(Name = "Comment")]
		[DBFieldProperty(ColumnName = "Comment", ColumnType = "CHAR(255)")]
		public string Comment { get; set; }

		/// <summary>
		/// The delivery status
		/// </summary>
		[DataMember(Name = "InvoiceDeliveryStatus")]
		[DBFieldProperty(ColumnName = "InvoiceDeliveryStatus", ColumnType = "CHAR(20)")]
		public string InvoiceDeliveryStatus { get; set; }

        /// <summary>
        /// The terms
        /// </summary>
        [DataMember(Name = "Terms")]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Contact.Terms), 
			TableName="InvoiceTerms", 
			PrimaryKey1 = "Terms_UID", 
			PrimaryKey1Value = "ServiceInvoice_UID", 
			PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column)]
        public IXLAVO.JSON_Classes.Contact.Terms Terms_UID { get; set; }
	}

	/// <summary>
	/// Service invoice line
	/// </summary>
	[DBTableProperty(TableName = "ServiceInvoiceLine", IncludeInExtract = true)]
	public class ServiceInvoiceLine : BaseInvoiceLine
	{
		/// <summary>
		/// The invoice UID
		/// </summary>
		[DBFieldProperty(ColumnName = "ServiceInvoice_UID", ColumnType = "GUID")]
		public Guid ServiceInvoice_UID { get; set; }

		/// <summary>
		/// The invoice ID
		/// </summary>
		[DBFieldProperty(ColumnName = "ServiceInvoice_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal ServiceInvoice_ID => JSON.GUIDToLongIntHash(this.ServiceInvoice_UID);

		/// <summary>
		/// The account for this invoice line, when type Account
		/// </summary>
		[DataMember(Name = "Account")]
		[DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public IXLAVO.JSON_Classes.General_Ledger.AccountLink Account_UID { get; set; }
	}
}
