/*
 * Holds the header fields shared by the item and miscellaneous purchase orders in this namespace.
 * Each property carries two tags: DBFieldProperty gives the database column name and SQL type, and
 * DataMember gives the JSON name used by the data-contract serializer. The class is abstract and
 * declares no key. Each subclass adds its own GUID UID, a decimal ID computed from it, and its own
 * list of lines.
 */
using System;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.General_Ledger;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Purchase.Order
{
    [Serializable]
    [DataContract]
    public abstract class BasePurchaseOrder : BaseTable
    {
        /// <summary>
        /// Number is stored as CHAR(8). Its JSON name and column name are the same.
        /// </summary>
        [DBFieldProperty(ColumnName = "Number", ColumnType = JSON.DB_CHAR + "(8)")]
        [DataMember(Name = "Number")]
        public string Number { get; set; }

        /// <summary>
        /// DateTime is a value type, so when "Date" is absent from the JSON the property keeps
        /// DateTime.MinValue rather than null. IsRequired = false only allows the member to be
        /// missing, which is already the serializer's default.
        /// </summary>
        [DBFieldProperty(ColumnName = "Date", ColumnType = JSON.DB_DATETIME)]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date { get; set; }

        [DBFieldProperty(ColumnName = "SupplierInvoiceNumber", ColumnType = JSON.DB_CHAR + "(20)")]
        [DataMember(Name = "SupplierInvoiceNumber")]
        public String SupplierInvoiceNumber { get; set; }

        /// <summary>
        /// Supplier is a link object, not a scalar. ChildColumnName = "ID" names the link's ID
        /// member as the value for the decimal Supplier_ID column.
        /// </summary>
        [DBFieldProperty(ColumnName = "Supplier_ID", ColumnType = JSON.DB_DECIMAL, ChildColumnName = "ID")]
        [DataMember(Name = "Supplier")]
        public SupplierLink Supplier { get; set; }

        [DBFieldProperty(ColumnName = "IsTaxInclusive", ColumnType = JSON.DB_BOOLEAN)]
        [DataMember(Name = "IsTaxInclusive")]
        public bool IsTaxInclusive { get; set; }

        [DBFieldProperty(ColumnName = "IsReportable", ColumnType = JSON.DB_BOOLEAN)]
        [DataMember(Name = "IsReportable", IsRequired = false)]
        public bool IsReportable { get; set; }

        /// <summary>
        /// When absent from the JSON, this and the other money fields stay at 0, so a real zero
        /// cannot be told apart from a missing value.
        /// </summary>
        [DBFieldProperty(ColumnName = "SubTotal", ColumnType = JSON.DB_MONEY)]
        [DataMember(Name = "SubTotal", IsRequired = false)]
        public decimal SubTotal { get; set; }

        [DBFieldProperty(ColumnName = "TotalTax", ColumnType = JSON.DB_MONEY)]
        [DataMember(Name = "TotalTax", IsRequired = false)]
        public decimal TotalTax { get; set; }

        [DBFieldProperty(ColumnName = "TotalAmount", ColumnType = JSON.DB_MONEY)]
        [DataMember(Name = "TotalAmount", IsRequired = false)]
        public decimal TotalAmount { get; set; }

        [DBFieldProperty(ColumnName = "Category_ID", ColumnType = JSON.DB_DECIMAL, ChildColumnName = "ID")]
        [DataMember(Name = "Category")]
        public CategoryLink Category { get; set; }

        [DBFieldProperty(ColumnName = "JournalMemo", ColumnType = JSON.DB_CHAR + "(255)")]
        [DataMember(Name = "JournalMemo")]
        public String JournalMemo { get; set; }

        /// <summary>
        /// AppliedToDate and BalanceDueAmount are separate stored columns; neither is computed from
        /// the totals here.
        /// </summary>
        [DBFieldProperty(ColumnName = "AppliedToDate", ColumnType = JSON.DB_MONEY)]
        [DataMember(Name = "AppliedToDate", IsRequired = false)]
        public decimal AppliedToDate { get; set; }

        [DBFieldProperty(ColumnName = "BalanceDueAmount", ColumnType = JSON.DB_MONEY)]
        [DataMember(Name = "BalanceDueAmount", IsRequired = false)]
        public decimal BalanceDueAmount { get; set; }

        [DBFieldProperty(ColumnName = "Status", ColumnType = JSON.DB_CHAR + "(20)")]
        [DataMember(Name = "Status")]
        public string Status { get; set; }

        /// <summary>
        /// The JSON name is "Comment" but the column is "Comments", so renaming one side changes
        /// only that half of the mapping.
        /// </summary>
        [DBFieldProperty(ColumnName = "Comments", ColumnType = JSON.DB_CHAR + "(255)")]
        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        /// <summary>
        /// PromisedDate and LastPaymentDate also fall back to DateTime.MinValue when missing.
        /// </summary>
        [DBFieldProperty(ColumnName = "PromisedDate", ColumnType = JSON.DB_DATETIME)]
        [DataMember(Name = "PromisedDate", IsRequired = false)]
        public DateTime PromisedDate { get; set; }

        [DBFieldProperty(ColumnName = "LastPaymentDate", ColumnType = JSON.DB_DATETIME)]
        [DataMember(Name = "LastPaymentDate", IsRequired = false)]
        public DateTime LastPaymentDate { get; set; }
    }
}
