/*
 * Maps a payment-terms object from JSON to a row keyed on Terms_UID. The table attribute gives
 * several table names in one comma-separated string. Terms_UID is not a DataMember, and Terms_ID
 * is derived from it on each read.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;

namespace IXLAVO.JSON_Classes.Contact
{
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "Terms, PurchaseOrderTerms, PurchaseOrderTermsO, PurchaseOrderTermsB, InvoiceTerms, SalesOrderTerms", IncludeInExtract = true, PrimaryKey1 = "Terms_UID")]
    public class Terms
    {
        [DBFieldProperty(ColumnName = "Terms_UID", ColumnType = "GUID")]
        public Guid Terms_UID { get; set; }

        [DBFieldProperty(ColumnName = "Terms_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Terms_ID => JSON.GUIDToLongIntHash(Terms_UID);

        [DBFieldProperty(ColumnName = "PaymentIsDue", ColumnType = "CHAR(20)")]
        [DataMember(Name = "PaymentIsDue")] public string PaymentIsDue { get; set; }

        /// <summary>
        /// DiscountDate and BalanceDueDate are plain ints, so they stay 0 when the JSON omits them.
        /// </summary>
        [DBFieldProperty(ColumnName = "DiscountDate", ColumnType = "INTEGER")]
        [DataMember(Name = "DiscountDate", IsRequired = false)] public int DiscountDate { get; set; }

        [DBFieldProperty(ColumnName = "BalanceDueDate", ColumnType = "INTEGER")]
        [DataMember(Name = "BalanceDueDate", IsRequired = false)] public int BalanceDueDate { get; set; }

        /// <summary>
        /// DECIMAL(4,2) leaves two digits before the point, so 2.5 is stored as 2.50 and the
        /// largest value is 99.99. The same limit holds for MonthlyChargeForLatePayment and
        /// VolumeDiscount.
        /// </summary>
        [DBFieldProperty(ColumnName = "DiscountForEarlyPayment", ColumnType = "DECIMAL(4,2)")]
        [DataMember(Name = "DiscountForEarlyPayment", IsRequired = false)] public decimal DiscountForEarlyPayment { get; set; }

        [DBFieldProperty(ColumnName = "MonthlyChargeForLatePayment", ColumnType = "DECIMAL(4,2)")]
        [DataMember(Name = "MonthlyChargeForLatePayment", IsRequired = false)] public decimal MonthlyChargeForLatePayment { get; set; }

        /// <summary>
        /// This is a non-nullable DateTime, so an omitted DiscountExpiryDate leaves
        /// DateTime.MinValue rather than null. DueDate behaves the same way.
        /// </summary>
        [DBFieldProperty(ColumnName = "DiscountExpiryDate", ColumnType = "DATETIME")]
        [DataMember(Name = "DiscountExpiryDate", IsRequired = false)] public DateTime DiscountExpiryDate { get; set; }

        /// <summary>
        /// DECIMAL(13,2) allows up to eleven digits before the point, and FinanceCharge has the
        /// same limit.
        /// </summary>
        [DBFieldProperty(ColumnName = "Discount", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Discount", IsRequired = false)] public decimal Discount { get; set; }

        [DBFieldProperty(ColumnName = "DueDate", ColumnType = "DATETIME")]
        [DataMember(Name = "DueDate", IsRequired = false)] public DateTime DueDate { get; set; }

        [DBFieldProperty(ColumnName = "VolumeDiscount", ColumnType = "DECIMAL(4,2)")]
        [DataMember(Name = "VolumeDiscount", IsRequired = false)] public decimal VolumeDiscount { get; set; }

        [DBFieldProperty(ColumnName = "FinanceCharge", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "FinanceCharge", IsRequired = false)] public decimal FinanceCharge { get; set; }
    }
}
