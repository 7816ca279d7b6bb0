/*
 * Maps the API's customer-payment and invoice JSON onto database table descriptions. DataMember
 * attributes name the JSON fields, and the DBTableProperty, DBFieldProperty and
 * DBSecondaryTableProperty attributes give table names, column types and child-table links. A
 * CustomerPayment holds its allocations in its Invoices list. Each CustomerPaymentAllocation
 * carries the payment's UID column so its rows join back to the parent. Every numeric _ID column
 * is a read-only value computed on each read from the matching GUID through
 * JSON.GUIDToLongIntHash, so it is never stored on the object and follows the GUID whenever that
 * is set. Invoices is the paged wrapper named as Invoice's ParentContainer.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.General_Ledger;

#endregion

namespace IXLAVO.JSON_Classes.Sale
{
    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "CustomerPayment", APIName = "Sale/CustomerPayment", IncludeInExtract = true, PrimaryKey1 = "CustomerPayment_UID", ParentContainer = typeof(CustomerPayments))]
    public class CustomerPayment : BaseTable
    {
        /// <summary>
        /// This is the Unique Identifier for the Customer Payment
        /// </summary>
        [DBFieldProperty(ColumnName = "CustomerPayment_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid CustomerPayment_UID { get; set; }

        /// <summary>
        /// Has no setter and no DataMember, so JSON never fills it. It exists only as the
        /// DECIMAL(28,0) column, recomputed from CustomerPayment_UID by JSON.GUIDToLongIntHash each
        /// time it is read.
        /// </summary>
        [DBFieldProperty(ColumnName = "CustomerPayment_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal CustomerPayment_ID { get { return JSON.GUIDToLongIntHash(CustomerPayment_UID); } }

        /// <summary>
        /// CHAR(20) is the column width declared for this text. Nothing in this class trims or
        /// checks the string length before it is stored.
        /// </summary>
        [DBFieldProperty(ColumnName = "DepositTo", ColumnType = "CHAR(20)")]
        [DataMember(Name = "DepositTo")]
        public string DepositTo { get; set; }

        /// <summary>
        /// The nested Account object from the JSON becomes the single Account_ID column.
        /// ChildColumnName = "ID" names the AccountLink member that column is tied to.
        /// </summary>
        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account_UID { get; set; }

        /// <summary>
        /// Same flattening as Account: the Customer link object maps to one Customer_ID column
        /// through its ID member.
        /// </summary>
        [DBFieldProperty(ColumnName = "Customer_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Customer")]
        public CustomerLink Customer_UID { get; set; }

        [DBFieldProperty(ColumnName = "ReceiptNumber", ColumnType = "CHAR(10)")]
        [DataMember(Name = "ReceiptNumber")]
        public string ReceiptNumber { get; set; }


        /// <summary>
        /// IsRequired = false on a non-nullable DateTime means that when the JSON omits Date, the
        /// property keeps DateTime's default, DateTime.MinValue, rather than null.
        /// </summary>
        [DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date { get; set; }

        /// <summary>
        /// DECIMAL(13,2) allows two places after the point and at most eleven before; 125.5 is
        /// stored as 125.50. A missing AmountReceived reads as 0, which cannot be told apart from a
        /// real zero.
        /// </summary>
        [DBFieldProperty(ColumnName = "AmountReceived", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "AmountReceived", IsRequired = false)]
        public decimal AmountReceived { get; set; }

        [DBFieldProperty(ColumnName = "PaymentMethod", ColumnType = "CHAR(20)")]
        [DataMember(Name = "PaymentMethod")]
        public string PaymentMethod { get; set; }


        /// <summary>
        /// Memo is declared CHAR(255), the widest text column in this class.
        /// </summary>
        [DBFieldProperty(ColumnName = "Memo", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Memo")]
        public string Memo { get; set; }

        /// <summary>
        /// Child rows go to the CustomerPaymentAllocation table. The attribute pairs each child's
        /// CustomerPayment_UID key with this object's CustomerPayment_UID column, and the JSON
        /// array named Invoices fills the list. The list stays null when the JSON has no Invoices
        /// entry.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(CustomerPaymentAllocation), PrimaryKey1 = "CustomerPayment_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "CustomerPayment_UID")]
        [DataMember(Name = "Invoices")]
        public List<CustomerPaymentAllocation> Invoices { get; set; }
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    [Serializable]
    [DataContract]
    public class Invoices
    {
        /// <summary>
        /// This is a list of all the Invoices.
        /// </summary>
        [DataMember(Name = "Items")]
        public List<Invoice> Items;

        //--------------------------------------------------------------------

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        //--------------------------------------------------------------------

        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// One row of the Invoice table, exposed under API name Sale/Invoice and delivered in pages by
    /// the Invoices wrapper. Invoice_UID is its primary key.
    /// </summary>
    [DBTableProperty(TableName = "Invoice", APIName = "Sale/Invoice", IncludeInExtract = true, PrimaryKey1 = "Invoice_UID", ParentContainer = typeof(Invoices))]
    public class Invoice : BaseTable
    {
        [DBFieldProperty(ColumnName = "Invoice_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid Invoice_UID { get; set; }

        /// <summary>
        /// Like CustomerPayment_ID, this is derived on read from Invoice_UID and is never
        /// deserialized.
        /// </summary>
        [DBFieldProperty(ColumnName = "Invoice_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Invoice_ID { get { return JSON.GUIDToLongIntHash(Invoice_UID); } }

        /// <summary>
        /// Number is declared CHAR(8); CustomerPaymentAllocation.Number uses the same width.
        /// </summary>
        [DBFieldProperty(ColumnName = "Number", ColumnType = "CHAR(8)")]
        [DataMember(Name = "Number")]
        public string Number { get; set; }

        [DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date { get; set; }

        [DBFieldProperty(ColumnName = "CustomerPurchaseOrderNumber", ColumnType = "CHAR(20)")]
        [DataMember(Name = "CustomerPurchaseOrderNumber")]
        public string CustomerPurchaseOrderNumber { get; set; }

        [DBFieldProperty(ColumnName = "Customer_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Customer")]
        public CustomerLink Customer_UID { get; set; }


        [DBFieldProperty(ColumnName = "PromisedDate", ColumnType = "DATETIME")]
        [DataMember(Name = "PromisedDate", IsRequired = false)]
        public DateTime PromisedDate { get; set; }


        /// <summary>
        /// Like the other amounts, BalanceDueAmount reads as 0 when absent from the JSON.
        /// </summary>
        [DBFieldProperty(ColumnName = "BalanceDueAmount", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "BalanceDueAmount", IsRequired = false)]
        public decimal BalanceDueAmount { get; set; }

        [DBFieldProperty(ColumnName = "Status", ColumnType = "CHAR(10)")]
        [DataMember(Name = "Status")]
        public string Status { get; set; }

        [DBFieldProperty(ColumnName = "ShipToAddress", ColumnType = "CHAR(255)")]
        [DataMember(Name = "ShipToAddress")]
        public string ShipToAddress { get; set; }


        /// <summary>
        /// Terms is not a column of Invoice. It goes to the InvoiceTerms table, keyed there by
        /// Terms_UID, with the key value taken from this invoice's Invoice_UID column.
        /// </summary>
        [DataMember(Name = "Terms")]
        [DBSecondaryTableProperty(Type = typeof(Terms), TableName = "InvoiceTerms", PrimaryKey1 = "Terms_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Invoice_UID")]
        public Terms Terms_UID { get; set; }


        [DBFieldProperty(ColumnName = "IsTaxInclusive", ColumnType = "BOOLEAN")]
        [DataMember(Name = "IsTaxInclusive")]
        public bool IsTaxInclusive { get; set; }


        [DBFieldProperty(ColumnName = "SubTotal", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "SubTotal", IsRequired = false)]
        public decimal SubTotal { get; set; }

        [DBFieldProperty(ColumnName = "Freight", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Freight", IsRequired = false)]
        public decimal Freight { get; set; }

        /// <summary>
        /// The freight tax code link collapses to one FreightTaxCode_ID column through its ID
        /// member.
        /// </summary>
        [DBFieldProperty(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "FreightTaxCode")]
        public TaxCodeLink FreightTaxCode_UID { get; set; }

        [DBFieldProperty(ColumnName = "TotalTax", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "TotalTax", IsRequired = false)]
        public decimal TotalTax { get; set; }

        /// <summary>
        /// SubTotal, Freight, TotalTax and TotalAmount are stored as received; nothing in this
        /// class recomputes one from the others or checks that they agree.
        /// </summary>
        [DBFieldProperty(ColumnName = "TotalAmount", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "TotalAmount", IsRequired = false)]
        public decimal TotalAmount { get; set; }

        [DBFieldProperty(ColumnName = "Category_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Category")]
        public CategoryLink Category_UID { get; set; }

        [DBFieldProperty(ColumnName = "SalesPerson_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "SalesPerson")]
        public EmployeeLink SalesPerson_UID { get; set; }

        [DBFieldProperty(ColumnName = "Comment", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        [DBFieldProperty(ColumnName = "ShippingMethod", ColumnType = "CHAR(255)")]
        [DataMember(Name = "ShippingMethod")]
        public string ShippingMethod { get; set; }

        [DBFieldProperty(ColumnName = "JournalMemo", ColumnType = "CHAR(255)")]
        [DataMember(Name = "JournalMemo")]
        public string JournalMemo { get; set; }

        [DBFieldProperty(ColumnName = "ReferralSource", ColumnType = "CHAR(20)")]
        [DataMember(Name = "ReferralSource")]
        public string ReferralSource { get; set; }

        [DBFieldProperty(ColumnName = "InvoiceDeliveryStatus", ColumnType = "CHAR(20)")]
        [DataMember(Name = "InvoiceDeliveryStatus")]
        public string InvoiceDeliveryStatus { get; set; }

        /// <summary>
        /// Like Date and PromisedDate, LastPaymentDate holds DateTime.MinValue when the JSON leaves
        /// it out.
        /// </summary>
        [DBFieldProperty(ColumnName = "LastPaymentDate", ColumnType = "DATETIME")]
        [DataMember(Name = "LastPaymentDate", IsRequired = false)]
        public DateTime LastPaymentDate { get; set; }

        [DBFieldProperty(ColumnName = "InvoiceType", ColumnType = "CHAR(20)")]
        [DataMember(Name = "InvoiceType")]
        public string InvoiceType { get; set; }

        /// <summary>
        /// Order maps to the SalesOrder_ID column, but its ChildColumnName is SalesOrder_ID, where
        /// every other link column in this file uses ID.
        /// </summary>
        [DBFieldProperty(ColumnName = "SalesOrder_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "SalesOrder_ID")]
        [DataMember(Name = "Order")]
        public SalesOrderLink Order { get; set; }
    }

    /// <summary>
    /// One allocation row in the CustomerPaymentAllocation table. It declares no APIName or
    /// ParentContainer and is filled through CustomerPayment.Invoices. Its PrimaryKey1 is the
    /// payment's UID, which every allocation of the same payment shares.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "CustomerPaymentAllocation", IncludeInExtract = true, PrimaryKey1 = "CustomerPayment_UID")]
    public class CustomerPaymentAllocation
    {
        /// <summary>
        /// Has no DataMember, so it is not read from the allocation JSON. It is the child key that
        /// the parent's DBSecondaryTableProperty pairs with CustomerPayment.CustomerPayment_UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "CustomerPayment_UID", ColumnType = "GUID")]
        public Guid CustomerPayment_UID { get; set; }

        /// <summary>
        /// Derived from the parent payment's UID held on this row, so every allocation of one
        /// payment gets the same value.
        /// </summary>
        [DBFieldProperty(ColumnName = "CustomerPayment_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal CustomerPayment_ID { get { return JSON.GUIDToLongIntHash(CustomerPayment_UID); } }

        [DBFieldProperty(ColumnName = "RowID", ColumnType = "INTEGER")]
        [DataMember(Name = "RowID")]
        public int RowID { get; set; }

        [DBFieldProperty(ColumnName = "Number", ColumnType = "CHAR(8)")]
        [DataMember(Name = "Number")]
        public string Number { get; set; }

        /// <summary>
        /// Private but marked DataMember, so the serializer fills it from the allocation's UID
        /// field while code outside the class cannot set or read it. It has no column of its own
        /// and appears only through Invoice_ID.
        /// </summary>
        [DataMember(Name = "UID")]
        private Guid Invoice_UID { get; set; }

        /// <summary>
        /// Computed from the private Invoice_UID with the same JSON.GUIDToLongIntHash call that
        /// Invoice.Invoice_ID applies to its UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "Invoice_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Invoice_ID { get { return JSON.GUIDToLongIntHash(Invoice_UID); } }

        /// <summary>
        /// The part of AmountReceived applied to this invoice, two decimal places. It is 0 when
        /// absent.
        /// </summary>
        [DBFieldProperty(ColumnName = "AmountApplied", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "AmountApplied", IsRequired = false)]
        public decimal AmountApplied { get; set; }

        /// <summary>
        /// IncludeColumn = false marks URI for exclusion from the table even though it is still
        /// read from the JSON.
        /// </summary>
        [DBFieldProperty(ColumnName = "URI", ColumnType = "CHAR(255)", IncludeColumn = false)]
        [DataMember(Name = "URI")]
        public string URI { get; set; }
    }

}
