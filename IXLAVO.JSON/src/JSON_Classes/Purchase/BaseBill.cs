/*
 * Declares the common fields of purchase bills and of their lines, and the wrapper for one page of
 * bills. Each property carries two mappings: DataMemberAttribute gives its JSON key for
 * DataContract serialization, and DBFieldPropertyAttribute gives the table column and column type
 * it is stored under. BaseBill is abstract and is extended by each concrete bill type, which adds
 * its own UID key, hashed ID column and, for most types, a Lines list. BaseBillLine plays the same
 * role for those line classes.
 */
namespace IXLAVO.JSON_Classes.Purchase
{
    /// <summary>
    /// Abstract, so it is never deserialized or stored by itself; each concrete subclass supplies
    /// the table name, the API path and the primary key through its own DBTablePropertyAttribute.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public abstract class BaseBill : IXLAVO.JSON_Classes.Common.BaseTable
    {
        /// <summary>
        /// The column is fixed at CHAR(8), but the string property sets no length limit of its own.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "Number", ColumnType = "CHAR(8)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Number")]
        public string Number { get; set; }

        /// <summary>
        /// DateTime is a value type, so when Date is missing from the JSON it keeps
        /// default(DateTime) rather than null; PromisedDate and LastPaymentDate behave the same
        /// way.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "Date", ColumnType = "DATETIME")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Date", IsRequired = false)]
        public System.DateTime Date { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "SupplierInvoiceNumber", ColumnType = "CHAR(20)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "SupplierInvoiceNumber")]
        public string SupplierInvoiceNumber { get; set; }

        /// <summary>
        /// Only the Supplier_ID column is stored for this object; ChildColumnName names ID as the
        /// member of the link that is paired with that column.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "Supplier_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Supplier")]
        public IXLAVO.JSON_Classes.Contact.SupplierLink Supplier { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "IsTaxInclusive", ColumnType = "BOOLEAN")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "IsTaxInclusive")]
        public bool IsTaxInclusive { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "IsReportable", ColumnType = "BOOLEAN")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "IsReportable", IsRequired = false)]
        public bool IsReportable { get; set; }

        /// <summary>
        /// SubTotal, TotalTax, TotalAmount, AppliedToDate and BalanceDueAmount all map to
        /// DECIMAL(13,2) columns, which hold two decimal places.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "SubTotal", ColumnType = "DECIMAL(13,2)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "SubTotal", IsRequired = false)]
        public decimal SubTotal { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "TotalTax", ColumnType = "DECIMAL(13,2)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "TotalTax", IsRequired = false)]
        public decimal TotalTax { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "TotalAmount", ColumnType = "DECIMAL(13,2)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "TotalAmount", IsRequired = false)]
        public decimal TotalAmount { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "Category_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Category")]
        public IXLAVO.JSON_Classes.General_Ledger.CategoryLink Category { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "JournalMemo", ColumnType = "CHAR(255)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "JournalMemo")]
        public string JournalMemo { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "AppliedToDate", ColumnType = "DECIMAL(13,2)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "AppliedToDate", IsRequired = false)]
        public decimal AppliedToDate { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "BalanceDueAmount", ColumnType = "DECIMAL(13,2)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "BalanceDueAmount", IsRequired = false)]
        public decimal BalanceDueAmount { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "Status", ColumnType = "CHAR(10)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Status")]
        public string Status { get; set; }

        /// <summary>
        /// The JSON key is Comment but the column is Comments, so renaming one side does not change
        /// the other.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "Comments", ColumnType = "CHAR(255)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Comment")]
        public string Comment { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "PromisedDate", ColumnType = "DATETIME")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "PromisedDate", IsRequired = false)]
        public System.DateTime PromisedDate { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "LastPaymentDate", ColumnType = "DATETIME")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "LastPaymentDate", IsRequired = false)]
        public System.DateTime LastPaymentDate { get; set; }

        /// <summary>
        /// Unlike the other links, ChildColumnName here is PurchaseOrder_ID rather than ID, so this
        /// column is paired with a differently named member of PurchaseOrderLink.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "PurchaseOrder_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "PurchaseOrder_ID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Order")]
        public IXLAVO.JSON_Classes.Purchase.Order.PurchaseOrderLink Order { get; set; }
    }

    /// <summary>
    /// Does not extend BaseTable, unlike BaseBill. A line reaches its table through the Lines
    /// property of its parent bill, whose DBSecondaryTablePropertyAttribute names the line type and
    /// its key.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public abstract class BaseBillLine
    {
        [DBFieldPropertyAttribute(ColumnName = "RowID", ColumnType = "INTEGER")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "RowID")]
        public int RowID { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "Type", ColumnType = "CHAR(20)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Type")]
        public string Type { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "Description", ColumnType = "CHAR(255)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Description")]
        public string Description { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "Total", ColumnType = "DECIMAL(13,2)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Total", IsRequired = false)]
        public decimal Total { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Job")]
        public IXLAVO.JSON_Classes.General_Ledger.JobLink Job { get; set; }

        /// <summary>
        /// The JSON key is TaxCode and the column is TaxCode_ID; the property name TaxCode_UID
        /// matches neither.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "TaxCode")]
        public IXLAVO.JSON_Classes.General_Ledger.TaxCodeLink TaxCode_UID { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "RowVersion", ColumnType = "DOUBLE")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "RowVersion")]
        public string RowVersion { get; set; }
    }

    /// <summary>
    /// Holds one page of bills as the service returns it; Bill names this type as its
    /// ParentContainer.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class Bills
    {
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Items")]
        public System.Collections.Generic.List<Bill> Items;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "NextPageLink")]
        public string NextPageLink;

        /// <summary>
        /// Marked IsRequired = false, so a response without Count leaves it at 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Count", IsRequired = false)]
        public int Count;
    }
}
