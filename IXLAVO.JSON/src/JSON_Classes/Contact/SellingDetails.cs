/*
 * Maps a contact's selling details from JSON to one SellingDetails row keyed on
 * SellingDetails_UID. Plain values map straight to columns. The account, employee and tax code
 * link objects each map to a DECIMAL(28,0) column tagged ChildColumnName "ID". The nested Terms
 * and Credit objects are declared as secondary tables whose key value is taken from this row's
 * SellingDetails_UID column. SellingDetails_UID is not a DataMember, so it must be set before
 * those keys carry a value.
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
    [DBTableProperty(TableName = "SellingDetails", IncludeInExtract = true, PrimaryKey1 = "SellingDetails_UID")]
    public class SellingDetails
    {
        [DBFieldProperty(ColumnName = "SellingDetails_UID", ColumnType = "GUID")]
        public Guid SellingDetails_UID { get; set; }

        [DBFieldProperty(ColumnName = "SellingDetails_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal SellingDetails_ID => JSON.GUIDToLongIntHash(SellingDetails_UID);

        [DBFieldProperty(ColumnName = "SaleLayout", ColumnType = "CHAR(15)")]
        [DataMember(Name = "SaleLayout")] public string SaleLayout { get; set; }

        [DBFieldProperty(ColumnName = "PrintedForm", ColumnType = "CHAR(255)")]
        [DataMember(Name = "PrintedForm")] public string PrintedForm { get; set; }

        [DBFieldProperty(ColumnName = "InvoiceDelivery", ColumnType = "CHAR(255)")]
        [DataMember(Name = "InvoiceDelivery")] public string InvoiceDelivery { get; set; }

        [DBFieldProperty(ColumnName = "ItemPriceLevel", ColumnType = "CHAR(255)")]
        [DataMember(Name = "ItemPriceLevel")] public string ItemPriceLevel { get; set; }

        /// <summary>
        /// The property holds a whole AccountLink. The attribute pairs the IncomeAccount_ID column
        /// with the link's ID member rather than with the object itself.
        /// </summary>
        [DBFieldProperty(ColumnName = "IncomeAccount_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "IncomeAccount")] public General_Ledger.AccountLink IncomeAccount { get; set; }

        [DBFieldProperty(ColumnName = "ReceiptMemo", ColumnType = "CHAR(255)")]
        [DataMember(Name = "ReceiptMemo")] public string ReceiptMemo { get; set; }

        /// <summary>
        /// Despite the _UID suffix, this holds an EmployeeLink. It is read from the JSON member
        /// SalesPerson and stored in the SalesPerson_ID column.
        /// </summary>
        [DBFieldProperty(ColumnName = "SalesPerson_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "SalesPerson")] public EmployeeLink SalesPerson_UID { get; set; }

        [DBFieldProperty(ColumnName = "SaleComment", ColumnType = "CHAR(255)")]
        [DataMember(Name = "SaleComment")] public string SaleComment { get; set; }

        [DBFieldProperty(ColumnName = "ShippingMethod", ColumnType = "CHAR(255)")]
        [DataMember(Name = "ShippingMethod")] public string ShippingMethod { get; set; }

        /// <summary>
        /// DECIMAL(10,6) leaves four digits before the point and six after. So 125.5 fits as
        /// 125.500000, but 10000 does not fit.
        /// </summary>
        [DBFieldProperty(ColumnName = "HourlyBillingRate", ColumnType = "DECIMAL(10,6)")]
        [DataMember(Name = "HourlyBillingRate")] public decimal HourlyBillingRate { get; set; }

        [DBFieldProperty(ColumnName = "ABN", ColumnType = "CHAR(14)")]
        [DataMember(Name = "ABN")] public string ABN { get; set; }

        [DBFieldProperty(ColumnName = "ABNBranch", ColumnType = "CHAR(11)")]
        [DataMember(Name = "ABNBranch")] public string ABNBranch { get; set; }

        /// <summary>
        /// TaxCode and FreightTaxCode use the same TaxCodeLink type and differ only in their JSON
        /// member and column name.
        /// </summary>
        [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "TaxCode")] public General_Ledger.TaxCodeLink TaxCode_UID { get; set; }

        [DBFieldProperty(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "FreightTaxCode")] public General_Ledger.TaxCodeLink FreightTaxCode_UID { get; set; }

        [DBFieldProperty(ColumnName = "UseCustomerTaxCode", ColumnType = "BOOLEAN")]
        [DataMember(Name = "UseCustomerTaxCode")] public bool UseCustomerTaxCode { get; set; }

        /// <summary>
        /// This is stored in the Terms table, one of the names listed on the Terms class.
        /// PrimaryKeyValueType.Column with PrimaryKey1Value SellingDetails_UID takes the key value
        /// from that column of this row.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(Terms), PrimaryKey1 = "Terms_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "SellingDetails_UID", TableName = "Terms")]
        [DataMember(Name = "Terms")] public Terms Terms_UID { get; set; }

        /// <summary>
        /// Credit uses the same keying as Terms but names no TableName.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(Credit), PrimaryKey1 = "Credit_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "SellingDetails_UID")]
        [DataMember(Name = "Credit")] public Credit Credit_UID { get; set; }

        [DBFieldProperty(ColumnName = "TaxIdNumber", ColumnType = "CHAR(19)")]
        [DataMember(Name = "TaxIdNumber")] public string TaxIdNumber { get; set; }

        [DBFieldProperty(ColumnName = "Memo", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Memo")] public string Memo { get; set; }
    }
}
