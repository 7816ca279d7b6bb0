namespace IXLAVO.JSON_Classes.Sale
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	using IXLAVO.JSON_Classes.Contact;

	/// <summary>
	/// Container for TimeBillingInvoice objects.
	/// </summary>
	[DataContract]
	[Serializable]
	public class TimeBillingInvoices
	{
		/// <summary>
		/// A list of invoice entries.
		/// </summary>
		[DataMember(Name = "Items")]
		public List<TimeBillingInvoice> Items;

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
	/// Time billing invoice
	/// </summary>
	[DBTableProperty(TableName = "TimeBillingInvoice", APIName = "Sale/Invoice/TimeBilling", IncludeInExtract = true, ParentContainer = typeof(TimeBillingInvoices), PrimaryKey1 = "TimeBillingInvoice_UID")]
	public class TimeBillingInvoice : BaseInvoice
	{
		/// <summary>
		/// The invoice UID
		/// </summary>
		[DataMember(Name = "UID")]
		[DBFieldProperty(ColumnName = "TimeBillingInvoice_UID", ColumnType = "GUID")]
		public Guid TimeBillingInvoice_UID { get; set; }


		/// <summary>
		/// The invoice ID
		/// </summary>
		[DBFieldProperty(ColumnName = "TimeBillingInvoice_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal ItemInvoice_ID => JSON.GUIDToLongIntHash(this.TimeBillingInvoice_UID);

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
		/// The invoice terms
		/// </summary>
		[DataMember(Name = "Terms")]
		[DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Contact.Terms), 
			TableName = "InvoiceTerms", PrimaryKey1 = "Terms_UID", 
			PrimaryKey1Value = "TimeBillingInvoice_UID", 
			PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column)]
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
		/// The Sale order associated with this time sheet.
		/// </summary>
		[DataMember(Name = "Order")]
		[DBFieldProperty(ColumnName = "SalesOrder_ID", ColumnType = "DECIMAL(28,0)",ChildColumnName = "SalesOrder_ID")]
		public SalesOrderLink Order { get; set; }

		/// <summary>
		/// Container for the invoice lines of type <see cref="TimeBillingInvoiceLine"/>.
		/// </summary>
		[DataMember(Name = "Lines")]
		[DBSecondaryTableProperty(
			Type = typeof(TimeBillingInvoiceLine),  
			PrimaryKey1 = "TimeBillingInvoice_UID",
			PrimaryKey1Value = "TimeBillingInvoice_UID",
			PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column)]
		public List<TimeBillingInvoiceLine> Lines { get; set; }
	}

	/// <summary>
	/// Time Billing Invoice line
	/// </summary>
	[DBTableProperty(TableName="TimeBillingInvoiceLine", IncludeInExtract = true)]
	public class TimeBillingInvoiceLine : BaseInvoiceLine
	{
		/// <summary>
		/// The invoice magic ID in the DB
		/// </summary>
		[DBFieldProperty(ColumnName = "TimeBillingInvoice_Magic", ColumnType = "AUTONUMBER")]
		public int TimeBillingInvoice_Magic { get; set; }

		/// <summary>
		/// The invoice UID
		/// </summary>
		[DBFieldProperty(ColumnName = "TimeBillingInvoice_UID", ColumnType = "GUID")]
		public Guid TimeBillingInvoice_UID { get; set; }

		/// <summary>
		/// The invoice ID
		/// </summary>
		[DBFieldProperty(ColumnName = "TimeBillingInvoice_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal TimeBillingInvoice_ID => JSON.GUIDToLongIntHash(this.TimeBillingInvoice_UID);

		/// <summary>
		/// The date of this invoice line. When date is associated with a sale timesheet, it must fall within
		/// the billing start and end dates of that sale timesheet.
		/// </summary>
		[DataMember(IsRequired = false, Name = "Date")]
		[DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
		public DateTime Date { get; set; }

		/// <summary>
		/// Number of hours or days for a time billing type of purchase.
		/// </summary>
		[DataMember(IsRequired = false, Name = "Hours")]
		[DBFieldProperty(ColumnName = "Hours", ColumnType = "DECIMAL(13,2)")]
		public decimal Hours { get; set; }

		/// <summary>
		/// The Activity for this invoice line, if the invoice belongs to a time sheet.
		/// </summary>
		[DataMember(Name = "Activity")]
		[DBFieldProperty(ColumnName = "Activity", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public ActivityLink Activity { get; set; }

		/// <summary>
		/// Number of units for a service based time billing type of purchase. This is ignored for 
		/// <see cref="BaseInvoice.TimeBillingType.Fixed"/>.
		/// </summary>
		[DataMember(IsRequired = false, Name = "Units")]
		[DBFieldProperty(ColumnName = "Units", ColumnType = "DECIMAL(13,2)")]
		public decimal Units { get; set; }

		/// <summary>
		/// The item for this invoice line, if the invoice has a non-nil Item UID.
		/// </summary>
		[DataMember(Name = "Item")]
		[DBFieldProperty(ColumnName = "Item", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
		public IXLAVO.JSON_Classes.Inventory.ItemLink Item { get; set; }

		/// <summary>
		/// The rate, integer for <see cref="BaseInvoice.TimeBillingType.Hourly"/> and <see cref="BaseInvoice.TimeBillingType.Daily"/>
		/// types and decimal for <see cref="BaseInvoice.TimeBillingType.Service"/>. The rate is ignored for
		/// <see cref="BaseInvoice.TimeBillingType.Fixed"/>.
		/// </summary>
		[DataMember(IsRequired = false, Name = "Rate")]
		[DBFieldProperty(ColumnName = "Rate", ColumnType = "DECIMAL(13,2)")]
		public decimal Rate { get; set; }
	}
}
