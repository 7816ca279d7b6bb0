/*
 * Describes one set of payment details as an extract table row, mapping each JSON member to a
 * fixed-width character column and attaching an optional Refund as a secondary table. Its table
 * attribute declares no API name or parent container, unlike the employee and personal contracts.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;


#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace IXLAVO.JSON_Classes.Contact
{
    [Serializable]
    [DataContract()]
    [DBTableProperty(TableName = "PaymentDetails", IncludeInExtract = true, PrimaryKey1 = "PaymentDetails_UID")]
    public class PaymentDetails
    {
        /// <summary>
        /// Has no DataMember, so deserialization leaves this key at its default unless it is
        /// assigned elsewhere; PaymentDetails_ID and the Refund link both derive from it.
        /// </summary>
        [DBFieldProperty(ColumnName = "PaymentDetails_UID", ColumnType = "GUID")]
        public Guid PaymentDetails_UID { get; set; }

        /// <summary>
        /// Recomputed from PaymentDetails_UID on every read and never serialized.
        /// </summary>
        [DBFieldProperty(ColumnName = "PaymentDetails_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal PaymentDetails_ID { get => IXLAVO.JSON.GUIDToLongIntHash(PaymentDetails_UID); }

        /// <summary>
        /// Column widths differ per member, from CHAR(4) for CardNumber to CHAR(255) for the
        /// account number, notes and reference.
        /// </summary>
        [DBFieldProperty(ColumnName = "Method", ColumnType = "CHAR(50)")]
        [DataMember(Name = "Method")]
        public string Method { get; set; }

        [DBFieldProperty(ColumnName = "CardNumber", ColumnType = "CHAR(4)")]
        [DataMember(Name = "CardNumber", IsRequired = false)]
        public string CardNumber { get; set; }

        [DBFieldProperty(ColumnName = "NameOnCard", ColumnType = "CHAR(50)")]
        [DataMember(Name = "NameOnCard")]
        public string NameOnCard { get; set; }

        [DBFieldProperty(ColumnName = "BSBNumber", ColumnType = "CHAR(7)")]
        [DataMember(Name = "BSBNumber")]
        public string BSBNumber { get; set; }

        [DBFieldProperty(ColumnName = "BankAccountNumber", ColumnType = "CHAR(255)")]
        [DataMember(Name = "BankAccountNumber", IsRequired = false)]
        public string BankAccountNumber { get; set; }

        [DBFieldProperty(ColumnName = "BankAccountName", ColumnType = "CHAR(32)")]
        [DataMember(Name = "BankAccountName")]
        public string BankAccountName { get; set; }

        [DBFieldProperty(ColumnName = "StatementText", ColumnType = "CHAR(18)")]
        [DataMember(Name = "StatementText")]
        public string StatementText { get; set; }

        [DBFieldProperty(ColumnName = "Notes", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Notes")]
        public string Notes { get; set; }

        [DBFieldProperty(ColumnName = "StatementCode", ColumnType = "CHAR(18)")]
        [DataMember(Name = "StatementCode")]
        public string StatementCode { get; set; }

        [DBFieldProperty(ColumnName = "StatementReference", ColumnType = "CHAR(255)")]
        [DataMember(Name = "StatementReference")]
        public string StatementReference { get; set; }


        /// <summary>
        /// Declared as a single object, not a list, so this property ties at most one Refund row to
        /// each payment detail, with PaymentDetails_UID named as the link column.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(Refund), PrimaryKey1 = "Refund_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "PaymentDetails_UID")]
        [DataMember(Name = "Refund")]
        public Refund Refund { get; set; }
    }

}
