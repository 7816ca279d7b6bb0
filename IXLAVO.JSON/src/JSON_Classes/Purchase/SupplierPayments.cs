/*
 * Maps supplier payments from Purchase/SupplierPayment into the SupplierPayment table, keyed on
 * SupplierPayment_UID. The lines that apply a payment to purchases go to SupplierPaymentLines.
 * SupplierPayments is the paged wrapper named as ParentContainer. The payment derives from
 * BaseTable, while the line class has no base type. A line has no generated ID of its own and
 * holds only the payment's UID and a RowId.
 */
using System;
using System.Collections.Generic;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.General_Ledger;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Purchase
{
    [Serializable]
    [DataContract]
    public class SupplierPayments
    {
        /// <summary>
        /// Items is null if the JSON has no "Items" member, and Count stays 0 when it has no
        /// "Count".
        /// </summary>
        [DataMember(Name = "Items")]
        public List<SupplierPayment> Items;

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    [Serializable]
    [DataContract]
    [DBTableProperty(
        TableName = "SupplierPayment",
        APIName = "Purchase/SupplierPayment",
        IncludeInExtract = true,
        PrimaryKey1 = "SupplierPayment_UID",
        ParentContainer = typeof(SupplierPayments))]
    public class SupplierPayment : BaseTable
    {
        /// <summary>
        /// This is the only primary key, sent as "UID" in the JSON.
        /// </summary>
        [DBFieldProperty(ColumnName = "SupplierPayment_UID", ColumnType = JSON.DB_GUID)]
        [DataMember(Name = "UID")]
        public Guid SupplierPayment_UID { get; set; }

		/// <summary>
		/// This has no DataMember and is recomputed from the UID on every read. Here the property
		/// and the column share a name.
		/// </summary>
		[DBFieldProperty (ColumnName = "SupplierPayment_ID", ColumnType = JSON.DB_DECIMAL)]
		public Decimal SupplierPayment_ID
		{
			get
			{
                return JSON.GUIDToLongIntHash(SupplierPayment_UID);
            }
		}

        [DBFieldProperty(ColumnName = "PayFrom", ColumnType = JSON.DB_CHAR + "(20)")]
        [DataMember(Name = "PayFrom")]
        public string PayFrom { get; set; }

        /// <summary>
        /// Account_UID holds an AccountLink, and the Account_ID column takes the link's ID member.
        /// </summary>
        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = JSON.DB_DECIMAL, ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account_UID { get; set; }

        /// <summary>
        /// Supplier_UID holds a SupplierLink, and the Supplier_ID column takes the link's ID
        /// member.
        /// </summary>
        [DBFieldProperty(ColumnName = "Supplier_ID", ColumnType = JSON.DB_DECIMAL, ChildColumnName = "ID")]
        [DataMember(Name = "Supplier")]
        public SupplierLink Supplier_UID { get; set; }

        [DBFieldProperty(ColumnName = "PayeeAddress", ColumnType = JSON.DB_CHAR + "(255)")]
        [DataMember(Name = "PayeeAddress")]
        public String PayeeAddress { get; set; }

        [DBFieldProperty(ColumnName = "StatementParticulars", ColumnType = JSON.DB_CHAR + "(255)")]
        [DataMember(Name = "StatementParticulars")]
        public String StatementParticulars { get; set; }

        [DBFieldProperty(ColumnName = "StatementCode", ColumnType = JSON.DB_CHAR + "(255)")]
        [DataMember(Name = "StatementCode")]
        public String StatementCode { get; set; }

        [DBFieldProperty(ColumnName = "StatementReference", ColumnType = JSON.DB_CHAR + "(255)")]
        [DataMember(Name = "StatementReference")]
        public String StatementReference { get; set; }

        /// <summary>
        /// PaymentNumber is CHAR(10).
        /// </summary>
        [DBFieldProperty(ColumnName = "PaymentNumber", ColumnType = JSON.DB_CHAR + "(10)")]
        [DataMember(Name = "PaymentNumber")]
        public String PaymentNumber { get; set; }

        [DBFieldProperty(ColumnName = "Date", ColumnType = JSON.DB_DATETIME)]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date { get; set; }

        /// <summary>
        /// AmountPaid stays 0 when the JSON omits it, so a missing amount looks like a zero
        /// payment.
        /// </summary>
        [DBFieldProperty(ColumnName = "AmountPaid", ColumnType = JSON.DB_MONEY)]
        [DataMember(Name = "AmountPaid", IsRequired = false)]
        public decimal AmountPaid { get; set; }

        [DBFieldProperty(ColumnName = "Memo", ColumnType = JSON.DB_CHAR + "(255)")]
        [DataMember(Name = "Memo")]
        public String Memo { get; set; }

        /// <summary>
        /// PrimaryKeyValueType.Column means each line's SupplierPayment_UID is copied from this
        /// payment's SupplierPayment_UID column.
        /// </summary>
        [DBSecondaryTableProperty(
            Type = typeof(SupplierPaymentLines),
            PrimaryKey1 = "SupplierPayment_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "SupplierPayment_UID")]
        [DataMember(Name = "Lines")]
        public List<SupplierPaymentLines> Lines { get; set; }

		/// <summary>
		/// Stored as CHAR(20).
		/// </summary>
		[DBFieldProperty(ColumnName = "DeliveryStatus", ColumnType = JSON.DB_CHAR + "(20)")]
        [DataMember(Name = "DeliveryStatus")]
        public string DeliveryStatus { get; set; }
    }

    /// <summary>
    /// One instance is a single line despite the plural name, as List&lt;SupplierPaymentLines&gt;
    /// on SupplierPayment shows.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(
        TableName = "SupplierPaymentLines",
        IncludeInExtract = true)]
    public class SupplierPaymentLines
    {
        /// <summary>
        /// This has no DataMember, so the JSON does not fill it. Its value comes from the parent
        /// payment through the secondary-table attribute.
        /// </summary>
        [DBFieldProperty(ColumnName = "SupplierPayment_UID", ColumnType = JSON.DB_GUID)]
        public Guid SupplierPayment_UID { get; set; }

		/// <summary>
		/// This uses the same hash call as the payment's SupplierPayment_ID, which links the line
		/// row to its payment row.
		/// </summary>
		[DBFieldProperty (ColumnName = "SupplierPayment_ID", ColumnType = JSON.DB_DECIMAL)]
		public Decimal SupplierPayment_ID
		{
			get
			{
                return JSON.GUIDToLongIntHash(SupplierPayment_UID);
			}
		}

        /// <summary>
        /// The JSON name is "RowId" but the column is "RowID", stored as an integer.
        /// </summary>
        [DBFieldProperty(ColumnName = "RowID", ColumnType = JSON.DB_INTEGER)]
        [DataMember(Name = "RowId")]
        public int RowId { get; set; }

        [DBFieldProperty(ColumnName = "Type", ColumnType = JSON.DB_CHAR + "(20)")]
        [DataMember(Name = "Type")]
        public String Type { get; set; }

        /// <summary>
        /// Purchase_UID holds a PurchaseLink, and the Purchase_ID column takes the link's ID
        /// member.
        /// </summary>
        [DBFieldProperty(ColumnName = "Purchase_ID", ColumnType = JSON.DB_DECIMAL, ChildColumnName = "ID")]
        [DataMember(Name = "Purchase")]
        public PurchaseLink Purchase_UID { get; set; }

        /// <summary>
        /// AmountApplied stays 0 when the JSON omits it.
        /// </summary>
        [DBFieldProperty(ColumnName = "AmountApplied", ColumnType = JSON.DB_MONEY)]
        [DataMember(Name = "AmountApplied", IsRequired = false)]
        public decimal AmountApplied { get; set; }

        [DBFieldProperty(ColumnName = "RowVersion", ColumnType = JSON.DB_DOUBLE)]
        [DataMember(Name = "RowVersion")]
        public string RowVersion { get; set; }
    }
}
