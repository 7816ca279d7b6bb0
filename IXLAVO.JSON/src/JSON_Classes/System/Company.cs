/*
 * Data contract for the company record. It is read from the Company API resource and mapped column
 * by column into a Company table that is included in extracts. It names itself as ParentContainer,
 * where Activity is wrapped in a paged type. It sets no primary key columns and does not derive
 * from BaseTable.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.SystemInfo
{
    /// <summary>
    /// DataContract makes serialisation opt-in, so only members marked DataMember are read from
    /// JSON.
    /// </summary>
    [DataContract()]
    [Serializable()]
    [DBTableProperty(TableName = "Company", APIName = "Company", IncludeInExtract = true, ParentContainer = typeof(Company))]
    public class Company
    {
        /// <summary>
        /// All properties are strings; each maps to a CHAR column of the width shown, except
        /// RowVersion.
        /// </summary>
        [DBFieldProperty(ColumnName = "CompanyName", ColumnType = "CHAR(40)")]
        [DataMember(Name = "CompanyName")]
        public string CompanyName { get; set; }
        [DBFieldProperty(ColumnName = "SerialNumber", ColumnType = "CHAR(20)")]
        [DataMember(Name = "SerialNumber")]
        public string SerialNumber { get; set; }
        [DBFieldProperty(ColumnName = "Address", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Address")]
        public string Address { get; set; }
        [DBFieldProperty(ColumnName = "PhoneNumber", ColumnType = "CHAR(20)")]
        [DataMember(Name = "PhoneNumber")]
        public string PhoneNumber { get; set; }
        [DBFieldProperty(ColumnName = "FaxNumber", ColumnType = "CHAR(20)")]
        [DataMember(Name = "FaxNumber")]
        public string FaxNumber { get; set; }
        [DBFieldProperty(ColumnName = "EmailAddress", ColumnType = "CHAR(255)")]
        [DataMember(Name = "EmailAddress")]
        public string EmailAddress { get; set; }
        [DBFieldProperty(ColumnName = "ABNOrTFN", ColumnType = "CHAR(14)")]
        [DataMember(Name = "ABNOrTFN")]
        public string ABNOrTFN { get; set; }
        [DBFieldProperty(ColumnName = "ABNBranch", ColumnType = "CHAR(11)")]
        [DataMember(Name = "ABNBranch")]
        public string ABNBranch { get; set; }
        [DBFieldProperty(ColumnName = "ACN", ColumnType = "CHAR(19)")]
        [DataMember(Name = "ACN")]
        public string ACN { get; set; }
        [DBFieldProperty(ColumnName = "SalesTaxNumber", ColumnType = "CHAR(19)")]
        [DataMember(Name = "SalesTaxNumber")]
        public string SalesTaxNumber { get; set; }
        [DBFieldProperty(ColumnName = "PayeeNumber", ColumnType = "CHAR(8)")]
        [DataMember(Name = "PayeeNumber")]
        public string PayeeNumber { get; set; }
        /// <summary>
        /// ReadOnly is kept as text rather than a bool, in a CHAR(255) column.
        /// </summary>
        [DBFieldProperty(ColumnName = "ReadOnly", ColumnType = "CHAR(255)")]
        [DataMember(Name = "ReadOnly")]
        public string ReadOnly { get; set; }
        /// <summary>
        /// RowVersion is read as a string but its column is declared DOUBLE, as in BaseInvoiceLine.
        /// </summary>
        [DBFieldProperty(ColumnName = "RowVersion", ColumnType = "DOUBLE")]
        [DataMember(Name = "RowVersion")]
        public string RowVersion { get; set; }
    }
}
