/*
 * Declares the contact-side data contracts that carry JSON contact records and describe the tables
 * each record is extracted into. DataMember attributes give the JSON names. DBTableProperty and
 * DBFieldProperty give the table, its key and each column's name and type.
 * DBSecondaryTableProperty marks a nested object or list that goes to a table of its own, keyed
 * from a column of the parent: Credit and Terms from BuyingDetails_UID, Address and Identifiers
 * from the contact's UID. Each decimal table key is worked out from a GUID through
 * JSON.GUIDToLongIntHash on every read and has no setter. Customers holds one page of Customer
 * items with a NextPageLink string and a Count.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Windows.Forms;
using IXLAVO;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Sale;

namespace IXLAVO.JSON_Classes.Contact
{
    /// <remarks/>
    [Serializable()]
    [DataContractAttribute]
    [DBTableProperty(TableName = "SupplierBuyingDetails", IncludeInExtract = true, PrimaryKey1 = "BuyingDetails_ID")]
    public class SupplierBuyingDetails
    {
        /// <remarks/>
        [DBFieldProperty(ColumnName = "BuyingDetails_UID", ColumnType = "GUID")]
        public Guid BuyingDetails_UID { get; set; }

        /// <summary>
        /// The table's PrimaryKey1 names this column, so the row key is the decimal form of
        /// BuyingDetails_UID and not a separately stored number. The property has no setter and no
        /// DataMember, so it is never filled from JSON. Because BuyingDetails_UID carries no
        /// DataMember either, a serializer that honours data contracts sets neither member. Both
        /// must then be given a value in code before the key means anything.
        /// </summary>
        [DBFieldProperty(ColumnName = "BuyingDetails_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal BuyingDetails_ID
        {
            // The hash is recomputed on each read and nothing is cached. Assigning a new
            // BuyingDetails_UID therefore changes this key at once. It also changes the value that
            // the Credit and Terms secondary tables take as their Credit_UID and Terms_UID, since
            // PrimaryKey1Value points them at the BuyingDetails_UID column.
            get { return JSON.GUIDToLongIntHash(BuyingDetails_UID);}
        }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "PurchaseLayout", ColumnType = "CHAR(15)")]
        [DataMemberAttribute(Name = "PurchaseLayout")]
        public string PurchaseLayout { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "PrintedForm", ColumnType = "CHAR(255)")]
        [DataMemberAttribute(Name = "PrintedForm")]
        public string PrintedForm { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "PurchaseOrderDelivery", ColumnType = "CHAR(20)")]
        [DataMemberAttribute(Name = "PurchaseOrderDelivery")]
        public string PurchaseOrderDelivery { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "ExpenseAccount_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMemberAttribute(Name = "ExpenseAccount")]
        public AccountLink ExpenseAccount_UID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "PaymentMemo", ColumnType = "CHAR(255)")]
        [DataMemberAttribute(Name = "PaymentMemo")]
        public string PaymentMemo { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "PurchaseComment", ColumnType = "CHAR(255)")]
        [DataMemberAttribute(Name = "PurchaseComment")]
        public string PurchaseComment { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "SupplierBillingRate", ColumnType = "DECIMAL(10,6)")]
        [DataMemberAttribute(Name = "SupplierBillingRate")]
        public decimal SupplierBillingRate { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "ShippingMethod", ColumnType = "CHAR(255)")]
        [DataMemberAttribute(Name = "ShippingMethod")]
        public string ShippingMethod { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "IsReportable", ColumnType = "Boolean")]
        [DataMemberAttribute(Name = "IsReportable")]
        public bool IsReportable { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "CostPerHour", ColumnType = "DECIMAL(18,6)")]
        [DataMemberAttribute(Name = "CostPerHour")]
        public decimal CostPerHour { get; set; }
        /// <remarks/>
        [DBSecondaryTableProperty(
          Type = typeof(Credit),
          PrimaryKey1 = "Credit_UID",
          PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
          PrimaryKey1Value = "BuyingDetails_UID"
          )]
        [DataMemberAttribute(Name = "Credit")]
        public Credit Credit { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "ABN", ColumnType = "CHAR(14)")]
        [DataMemberAttribute(Name = "ABN")]
        public string ABN { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "ABNBranch", ColumnType = "CHAR(11)")]
        [DataMemberAttribute(Name = "ABNBranch")]
        public string ABNBranch { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "TaxIdNumber", ColumnType = "CHAR(19)")]
        [DataMemberAttribute(Name = "TaxIdNumber")]
        public string TaxIdNumber { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMemberAttribute(Name = "TaxCode")]
        public TaxCodeLink TaxCode_UID { get; set; }
         /// <remarks/>
        [DBFieldProperty(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMemberAttribute(Name = "FreightTaxCode")]
        public TaxCodeLink FreightTaxCode_UID { get; set; }
        /// <remarks/>
         [DBFieldProperty(ColumnName = "UseSuppliersTaxCode", ColumnType = "BOOLEAN")]
        [DataMemberAttribute(Name = "UseSuppliersTaxCode")]
        public bool UseSuppliersTaxCode { get; set; }
        /// <remarks/>
        [DBSecondaryTableProperty(
            Type = typeof(Terms),
            PrimaryKey1 = "Terms_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "BuyingDetails_UID",
            TableName = "Terms"
          )]
        [DataMemberAttribute(Name = "Terms")]
        public Terms Terms_UID { get; set; }
    }

    /// <remarks/>
    [Serializable()]
    [DataContractAttribute]
    public abstract class ContactLink
    {
        /// <remarks/>
        [DataMemberAttribute(Name = "UID")]
        public Guid UID { get; set; }

        /// <summary>
        /// Not a DataMember, so it never appears in the JSON and is never read from it; only UID
        /// is. Fields elsewhere that hold a link object, such as ExpenseAccount_ID or TaxCode_ID,
        /// set ChildColumnName = "ID". That names a member called ID on the linked object as the
        /// value to store in the decimal column.
        /// </summary>
        public decimal ID
        {
            // Derived from UID on every read, so a link object needs only its UID set for this
            // numeric form to follow. Two links with the same UID give the same ID, because the
            // same function gets the same input.
            get { return JSON.GUIDToLongIntHash(UID); }
        }
        /// <remarks/>
        [DataMemberAttribute(Name = "Name")]
        public string Name { get; set; }
        /// <remarks/>
        [DataMemberAttribute(Name = "URI")]
        public string URI { get; set; }
    }

    /// <remarks/>
    [Serializable()]
    [DataContractAttribute]
    public abstract class Contact : BaseTable
    {
        /// <remarks/>
        [DBFieldProperty(ColumnName = "CompanyName", ColumnType = "CHAR(50)")]
        [DataMemberAttribute(Name = "CompanyName")]
        public string CompanyName { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "LastName", ColumnType = "CHAR(50)")]
        [DataMemberAttribute(Name = "LastName")]
        public string LastName { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "FirstName", ColumnType = "CHAR(20)")]
        [DataMemberAttribute(Name = "FirstName")]
        public string FirstName { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "IsIndividual", ColumnType = "BOOLEAN")]
        [DataMemberAttribute(Name = "IsIndividual")]
        public bool IsIndividual { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "DisplayID", ColumnType = "CHAR(15)")]
        [DataMemberAttribute(Name = "DisplayID")]
        public string DisplayID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "IsActive", ColumnType = "BOOLEAN")]
        [DataMemberAttribute(Name = "IsActive")]
        public bool IsActive { get; set; }
        /// <remarks/>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(
          Type = typeof(Address),
          PrimaryKey1 = "Address_UID",
          PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
          PrimaryKey1Value = "UID"
          )]
        [DataMemberAttribute(Name = "Addresses")]
        public List<Address> Addresses { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Notes", ColumnType = "CHAR(255)")]
        [DataMemberAttribute(Name = "Notes")]
        public string Notes { get; set; }
        /// <remarks/>
        [DBSecondaryTableProperty(
          Type = typeof(Identifiers),
          PrimaryKey1 = "Identifier_UID",
          PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
          PrimaryKey1Value = "UID"
          )]
        [DataMemberAttribute(Name = "Identifiers")]
        public List<Identifiers> Identifiers { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "CurrentBalance", ColumnType = "DECIMAL(18,6)")]
        [DataMemberAttribute(Name = "CurrentBalance")]
        public decimal CurrentBalance { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "PhotoURI", ColumnType = "CHAR(255)")]
        [DataMemberAttribute(Name = "PhotoURI")]
        public string PhotoURI { get; set; }
    }
    /// <remarks/>
    [Serializable()]
    [DataContractAttribute()]
    [DBTableProperty(TableName = "Credit", IncludeInExtract = true, PrimaryKey1 = "Credit_ID")]

    public class Credit
    {
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Credit_UID", ColumnType = "GUID")]
        public Guid Credit_UID { get; set; }

        /// <summary>
        /// Credit's PrimaryKey1 is this derived column. When a Credit is written as the secondary
        /// table of SupplierBuyingDetails, the attribute there fills Credit_UID from the parent's
        /// BuyingDetails_UID column. This key is therefore tied to the supplier details row, not to
        /// any identifier in the JSON, since Credit_UID has no DataMember.
        /// </summary>
        [DBFieldProperty(ColumnName = "Credit_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Credit_ID
        {
            // Recomputed from Credit_UID on each read, with no stored copy. Whatever sets
            // Credit_UID, whether code or the secondary-table mapping, must do so before this key
            // is read, or the key reflects whatever Credit_UID held at that moment.
            get { return JSON.GUIDToLongIntHash(Credit_UID);}
        }

        /// <remarks/>
        [DBFieldProperty(ColumnName = "Limit", ColumnType = "DECIMAL(18,6)")]
        [DataMemberAttribute(Name = "Limit", IsRequired = false)]
        public decimal Limit { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Available", ColumnType = "DECIMAL(18,6)")]
        [DataMemberAttribute(Name = "Available", IsRequired = false)]
        public decimal Available { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "PastDue", ColumnType = "DECIMAL(18,6)")]
        [DataMemberAttribute(Name = "PastDue", IsRequired = false)]
        public decimal PastDue { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "OnHold", ColumnType = "BOOLEAN")]
        [DataMemberAttribute(Name = "OnHold")]
        public bool OnHold { get; set; }
    }
    /// <remarks/>
    [Serializable()]
    [DataContractAttribute]
    public  class Customers
    {
        /// <remarks/>
        [DataMemberAttribute(Name = "Items")]
        public List<Customer> Items;
        /// <remarks/>
        [DataMemberAttribute(Name = "NextPageLink")]
        public string NextPageLink;
        /// <remarks/>
        [DataMemberAttribute(Name = "Count", IsRequired = false)]
        public int Count;
    }

}
