/*
 * Abstract data contract for the fields shared by invoice records. Each DataMember reads one JSON
 * key, and each DBFieldProperty names the column and SQL type for that value. Linked entities
 * arrive as link objects and map to DECIMAL(28,0) ID columns through ChildColumnName "ID".
 */
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.TimeBilling;
using System;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Sale
{
    [DataContract()]
    [Serializable()]
    public abstract class BaseInvoice : BaseTable
    {
        [DBFieldProperty(ColumnName = "Number", ColumnType = "CHAR(8)")]
        [DataMember(Name = "Number")]
        public string Number { get; set; }
        /// <summary>
        /// DateTime is not nullable, so when the optional Date key is absent the property stays at
        /// DateTime.MinValue.
        /// </summary>
        [DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date { get; set; }
        [DBFieldProperty(ColumnName = "CustomerPurchaseOrderNumber", ColumnType = "CHAR(20)")]
        [DataMember(Name = "CustomerPurchaseOrderNumber")]
        public string CustomerPurchaseOrderNumber { get; set; }
        /// <summary>
        /// The JSON key is Customer while the property is Customer_UID. The table column is
        /// Customer_ID, and ChildColumnName points at the link's ID member.
        /// </summary>
        [DBFieldProperty(ColumnName = "Customer_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Customer")] 
        public CustomerLink Customer_UID { get; set; }
        /// <summary>
        /// Amounts marked IsRequired = false default to 0 when missing, so a zero may mean the key
        /// was absent rather than a real zero balance.
        /// </summary>
        [DBFieldProperty(ColumnName = "BalanceDueAmount", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "BalanceDueAmount", IsRequired = false)]
        public decimal BalanceDueAmount { get; set; }
        [DBFieldProperty(ColumnName = "Status", ColumnType = "CHAR(20)")]
        [DataMember(Name = "Status")]
        public string Status { get; set; }
        [DBFieldProperty(ColumnName = "IsTaxInclusive", ColumnType = "BOOLEAN")]
        [DataMember(Name = "IsTaxInclusive")]
        public bool IsTaxInclusive { get; set; }
        [DBFieldProperty(ColumnName = "SubTotal", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "SubTotal", IsRequired = false)]
        public decimal SubTotal { get; set; }
        [DBFieldProperty(ColumnName = "TotalTax", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "TotalTax", IsRequired = false)]
        public decimal TotalTax { get; set; }
        [DBFieldProperty(ColumnName = "TotalAmount", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "TotalAmount", IsRequired = false)]
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// Category and SalesPerson follow the same link pattern as Customer but keep plain
        /// property names.
        /// </summary>
        [DBFieldProperty(ColumnName = "Category_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Category")]
        public CategoryLink Category { get; set; }
        [DBFieldProperty(ColumnName = "SalesPerson_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "SalesPerson")]
        public EmployeeLink SalesPerson { get; set; }
        [DBFieldProperty(ColumnName = "JournalMemo", ColumnType = "CHAR(255)")]
        [DataMember(Name = "JournalMemo")]
        public string JournalMemo { get; set; }
        [DBFieldProperty(ColumnName = "ReferralSource", ColumnType = "CHAR(20)")]
        [DataMember(Name = "ReferralSource")]
        public string ReferralSource { get; set; }
        /// <summary>
        /// Like Date, this stays DateTime.MinValue when the invoice has no LastPaymentDate key.
        /// </summary>
        [DBFieldProperty(ColumnName = "LastPaymentDate", ColumnType = "DATETIME")]
        [DataMember(Name = "LastPaymentDate", IsRequired = false)]
        public DateTime LastPaymentDate { get; set; }
    }
}
