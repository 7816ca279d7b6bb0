/*
 * Maps three kinds of banking transactions (money received, money spent and transfers between
 * accounts) between JSON records and database tables. Each class and property carries two sets of
 * attributes: DataContract and DataMember give the JSON member names, and DBTableProperty and
 * DBFieldProperty give the table, the column name and the column type. The two page wrapper
 * classes hold one page of items with a next-page string and a count, and each transaction class
 * names its wrapper through ParentContainer. Line items sit in their own tables, tied to the
 * parent by the parent's UID. Each table's own decimal ID column is computed from a GUID rather
 * than read from JSON.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.General_Ledger;

namespace IXLAVO.JSON_Classes.Banking {
    /// <summary>
    /// Header row of a received-money transaction. PrimaryKey1 names the UID property as the key,
    /// so the GUID rather than the computed decimal ID marks the row, and ParentContainer names the
    /// page wrapper type its records arrive in.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "ReceiveMoneyTxn", APIName = "Banking/ReceiveMoneyTxn", IncludeInExtract = true,
                     PrimaryKey1 = nameof(ReceiveMoneyTxn_UID), ParentContainer = typeof(ReceiveMoneyTxns))]
    public class ReceiveMoneyTxn : BaseTable {

        /// <summary>
        /// Filled from the JSON member "UID". The nameof references in the class attribute and in
        /// the Lines attribute follow this property by name, so a rename carries through to them,
        /// but the ColumnName string does not.
        /// </summary>
        [DBFieldProperty(ColumnName = "ReceiveMoneyTxn_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid ReceiveMoneyTxn_UID {
            get; set;
        }

        /// <summary>
        /// Read-only and without a DataMember, so it never appears in JSON. Each read recomputes
        /// the value from the current UID through GUIDToLongIntHash, so it follows any change to
        /// the UID and needs no backing field. DECIMAL(28,0) holds whole numbers of up to 28
        /// digits.
        /// </summary>
        [DBFieldProperty(ColumnName = "ReceiveMoneyTxn_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal ReceiveMoneyTxn_ID {
            get { return JSON.GUIDToLongIntHash(ReceiveMoneyTxn_UID); }
        }

        [DBFieldProperty(ColumnName = "DepositTo", ColumnType = "CHAR(18)")]
        [DataMember(Name = "DepositTo")]
        public string DepositTo {
            get; set;
        }

        /// <summary>
        /// Stored as a single Account_ID column. ChildColumnName pairs that column with the link's
        /// ID member instead of storing the nested object.
        /// </summary>
        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account {
            get; set;
        }

        /// <summary>
        /// The bare name ContactLink binds to the Banking subclass declared further down, because a
        /// type in the current namespace wins over one brought in by a using directive.
        /// </summary>
        [DBFieldProperty(ColumnName = "Contact_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Contact")]
        public ContactLink Contact {
            get; set;
        }

        [DBFieldProperty(ColumnName = "ReceiptNumber", ColumnType = "CHAR(8)")]
        [DataMember(Name = "ReceiptNumber")]
        public string ReceiptNumber {
            get; set;
        }

        /// <summary>
        /// IsRequired = false lets a record without "Date" deserialize. The property then keeps
        /// default(DateTime), which is DateTime.MinValue, and AmountReceived and TotalTax below
        /// likewise stay at 0 when their members are absent.
        /// </summary>
        [DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date {
            get; set;
        }

        [DBFieldProperty(ColumnName = "AmountReceived", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "AmountReceived", IsRequired = false)]
        public decimal AmountReceived {
            get; set;
        }

        [DBFieldProperty(ColumnName = "IsTaxInclusive", ColumnType = "BOOLEAN")]
        [DataMember(Name = "IsTaxInclusive")]
        public bool IsTaxInclusive {
            get; set;
        }

        [DBFieldProperty(ColumnName = "TotalTax", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "TotalTax", IsRequired = false)]
        public decimal TotalTax {
            get; set;
        }

        [DBFieldProperty(ColumnName = "PaymentMethod", ColumnType = "CHAR(20)")]
        [DataMember(Name = "PaymentMethod")]
        public string PaymentMethod {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Memo", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Memo")]
        public string Memo {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Category_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Category")]
        public CategoryLink Category_UID {
            get; set;
        }

        /// <summary>
        /// Lines map to the ReceiveMoneyTxnLines table rather than to a column. PrimaryKey1 names
        /// this class's UID property, and PrimaryKey1Value names the child column that carries it,
        /// which matches ReceiveMoneyTxnLines.ReceiveMoneyTxn_UID. A record without "Lines" leaves
        /// the list null, so code that walks it has to check for null first.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(ReceiveMoneyTxnLines), PrimaryKey1 = nameof(ReceiveMoneyTxn_UID),
                                  PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
                                  PrimaryKey1Value = "ReceiveMoneyTxn_UID")]
        [DataMember(Name = "Lines")]
        public List<ReceiveMoneyTxnLines> Lines {
            get; set;
        }
    }

    /// <summary>
    /// One line of a received-money transaction. It has no BaseTable base, APIName or
    /// ParentContainer, and is reached through the parent's Lines list.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "ReceiveMoneyTxnLines", IncludeInExtract = true)]
    public class ReceiveMoneyTxnLines {

        /// <summary>
        /// Holds the parent transaction's UID, which is the column the parent's Lines attribute
        /// joins on. In JSON it is filled from the line's own "UID" member.
        /// </summary>
        [DBFieldProperty(ColumnName = "ReceiveMoneyTxn_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid ReceiveMoneyTxn_UID {
            get; set;
        }

        /// <summary>
        /// Recomputed from ReceiveMoneyTxn_UID on every read, like the header's ID, so every line
        /// of one transaction gets the same value as its parent.
        /// </summary>
        [DBFieldProperty(ColumnName = "ReceiveMoneyTxn_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal ReceiveMoneyTxn_ID {
            get { return JSON.GUIDToLongIntHash(ReceiveMoneyTxn_UID); }
        }

        [DBFieldProperty(ColumnName = "RowID", ColumnType = "INTEGER")]
        [DataMember(Name = "RowId")]
        public int RowId {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Job")]
        public JobLink Job {
            get; set;
        }

        [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "TaxCode")]
        public TaxCodeLink TaxCode {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Memo", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Memo")]
        public string Memo {
            get; set;
        }

        /// <summary>
        /// A line without "Amount" keeps 0.
        /// </summary>
        [DBFieldProperty(ColumnName = "Amount", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Amount", IsRequired = false)]
        public decimal Amount {
            get; set;
        }

        [DBFieldProperty(ColumnName = "RowVersion", ColumnType = "DOUBLE")]
        [DataMember(Name = "RowVersion")]
        public string RowVersion {
            get; set;
        }
    }

    #region SPEND MONEY
    /// <summary>
    /// Page wrapper for spend-money results. Items holds the records and NextPageLink holds the
    /// string for the following page. Count stays 0 when its member is absent, because a missing
    /// value-type member keeps its default. Public fields work here because DataMember applies to
    /// fields as well as properties.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SpendMoneyTxns {
        [DataMember(Name = "Items")]
        public List<SpendMoneyTxn> Items;

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// Spend-money header, keyed like ReceiveMoneyTxn by its UID and tied to table SpendMoneyTxn
    /// and the SpendMoneyTxns wrapper. It has PayFrom where the receive side has DepositTo, and it
    /// adds payee, statement, cheque and delivery fields.
    /// </summary>
    [DBTableProperty(TableName = "SpendMoneyTxn", APIName = "Banking/SpendMoneyTxn", IncludeInExtract = true,
                    PrimaryKey1 = nameof(SpendMoneyTxn_UID), ParentContainer = typeof(SpendMoneyTxns))]
    public class SpendMoneyTxn : BaseTable {

        [DBFieldProperty(ColumnName = "SpendMoneyTxn_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid SpendMoneyTxn_UID {
            get; set;
        }

        /// <summary>
        /// Computed from SpendMoneyTxn_UID on each read and never serialized, in the same way as
        /// ReceiveMoneyTxn_ID.
        /// </summary>
        [DBFieldProperty(ColumnName = "SpendMoneyTxn_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal SpendMoneyTxn_ID {
            get { return JSON.GUIDToLongIntHash(SpendMoneyTxn_UID); }
        }

        [DBFieldProperty(ColumnName = "PayFrom", ColumnType = "CHAR(18)")]
        [DataMember(Name = "PayFrom")]
        public string PayFrom {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Contact_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Contact")]
        public ContactLink Contact {
            get; set;
        }

        [DBFieldProperty(ColumnName = "PayeeAddress", ColumnType = "CHAR(255)")]
        [DataMember(Name = "PayeeAddress")]
        public string PayeeAddress {
            get; set;
        }

        [DBFieldProperty(ColumnName = "StatementParticulars", ColumnType = "CHAR(255)")]
        [DataMember(Name = "StatementParticulars")]
        public string StatementParticulars {
            get; set;
        }

        [DBFieldProperty(ColumnName = "StatementCode", ColumnType = "CHAR(255)")]
        [DataMember(Name = "StatementCode")]
        public string StatementCode {
            get; set;
        }

        [DBFieldProperty(ColumnName = "StatementReference", ColumnType = "CHAR(255)")]
        [DataMember(Name = "StatementReference")]
        public string StatementReference {
            get; set;
        }

        [DBFieldProperty(ColumnName = "PaymentNumber", ColumnType = "CHAR(8)")]
        [DataMember(Name = "PaymentNumber")]
        public string PaymentNumber {
            get; set;
        }

        /// <summary>
        /// Missing "Date", "AmountPaid" or "TotalTax" members leave DateTime.MinValue and 0
        /// respectively.
        /// </summary>
        [DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date {
            get; set;
        }

        [DBFieldProperty(ColumnName = "AmountPaid", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "AmountPaid", IsRequired = false)]
        public decimal AmountPaid {
            get; set;
        }

        [DBFieldProperty(ColumnName = "IsTaxInclusive", ColumnType = "BOOLEAN")]
        [DataMember(Name = "IsTaxInclusive")]
        public bool IsTaxInclusive {
            get; set;
        }

        [DBFieldProperty(ColumnName = "TotalTax", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "TotalTax", IsRequired = false)]
        public decimal TotalTax {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Memo", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Memo")]
        public string Memo {
            get; set;
        }

        /// <summary>
        /// Joins to table SpendMoneyTxnLines through the parent UID, in the same way as the receive
        /// side. The list stays null when the record has no "Lines".
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(SpendMoneyTxnLines), PrimaryKey1 = nameof(SpendMoneyTxn_UID),
                                  PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
                                  PrimaryKey1Value = "SpendMoneyTxn_UID")]
        [DataMember(Name = "Lines")]
        public List<SpendMoneyTxnLines> Lines {
            get; set;
        }

        [DBFieldProperty(ColumnName = "ChequePrinted", ColumnType = "BOOLEAN")]
        [DataMember(Name = "ChequePrinted")]
        public bool ChequePrinted {
            get; set;
        }

        [DBFieldProperty(ColumnName = "DeliveryStatus", ColumnType = "CHAR(20)")]
        [DataMember(Name = "DeliveryStatus")]
        public string DeliveryStatus {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Category_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Category")]
        public CategoryLink Category_UID {
            get; set;
        }
    }

    /// <summary>
    /// Empty subclass that inherits everything from Contact.ContactLink. Because it is declared in
    /// this namespace, ReceiveMoneyTxn.Contact and SpendMoneyTxn.Contact are typed as this
    /// subclass, not as the class from the Contact namespace.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ContactLink : Contact.ContactLink {
    }

    /// <summary>
    /// One spend-money line, tied to its parent through the SpendMoneyTxn_UID column named in
    /// SpendMoneyTxn.Lines.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "SpendMoneyTxnLines", IncludeInExtract = true)]
    public class SpendMoneyTxnLines {

        /// <summary>
        /// The join key that the parent's Lines attribute points at through PrimaryKey1Value.
        /// </summary>
        [DBFieldProperty(ColumnName = "SpendMoneyTxn_UID", ColumnType = "GUID")]
        public Guid SpendMoneyTxn_UID {
            get; set;
        }

        /// <summary>
        /// Derived from SpendMoneyTxn_UID on each read, so it always matches the UID currently set.
        /// </summary>
        [DBFieldProperty(ColumnName = "SpendMoneyTxn_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal SpendMoneyTxn_ID {
            get { return JSON.GUIDToLongIntHash(SpendMoneyTxn_UID); }
        }

        [DBFieldProperty(ColumnName = "RowID", ColumnType = "INTEGER")]
        [DataMember(Name = "RowId")]
        public int RowId {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Job")]
        public JobLink Job {
            get; set;
        }

        [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "TaxCode")]
        public TaxCodeLink TaxCode {
            get; set;
        }

        /// <summary>
        /// Stays 0 when the line has no "Amount".
        /// </summary>
        [DBFieldProperty(ColumnName = "Amount", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Amount", IsRequired = false)]
        public decimal Amount {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Memo", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Memo")]
        public string Memo {
            get; set;
        }

        [DBFieldProperty(ColumnName = "RowVersion", ColumnType = "DOUBLE")]
        [DataMember(Name = "RowVersion")]
        public string RowVersion {
            get; set;
        }
    }
    #endregion SPEND MONEY

    #region TRANSFER MONEY
    /// <summary>
    /// Page wrapper for transfer results, with the same shape as SpendMoneyTxns: items, a next-page
    /// string, and a count that defaults to 0.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TransferMoneyTxns {
        [DataMember(Name = "Items")]
        public List<TransferMoneyTxn> Items;

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// A transfer between two accounts. Unlike the other two transaction types it has no Lines, so
    /// each record is a single header row.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "TransferMoneyTxn", APIName = "Banking/TransferMoneyTxn", IncludeInExtract = true,
                     PrimaryKey1 = nameof(TransferMoneyTxn_UID), ParentContainer = typeof(TransferMoneyTxns))]
    public class TransferMoneyTxn : BaseTable {

        [DBFieldProperty(ColumnName = "TransferMoneyTxn_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid TransferMoneyTxn_UID {
            get; set;
        }

        /// <summary>
        /// Computed from TransferMoneyTxn_UID on each read and kept out of JSON, like the other ID
        /// properties.
        /// </summary>
        [DBFieldProperty(ColumnName = "TransferMoneyTxn_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal TransferMoneyTxn_ID {
            get { return JSON.GUIDToLongIntHash(TransferMoneyTxn_UID); }
        }

        /// <summary>
        /// FromAccount and ToAccount are both AccountLink values, stored in separate FromAccount_ID
        /// and ToAccount_ID columns through each link's ID member.
        /// </summary>
        [DBFieldProperty(ColumnName = "FromAccount_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "FromAccount")]
        public AccountLink FromAccount {
            get; set;
        }

        [DBFieldProperty(ColumnName = "ToAccount_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "ToAccount")]
        public AccountLink ToAccount {
            get; set;
        }

        [DBFieldProperty(ColumnName = "TransferNumber", ColumnType = "CHAR(8)")]
        [DataMember(Name = "TransferNumber")]
        public string TransferNumber {
            get; set;
        }

        /// <summary>
        /// A transfer without "Date" or "Amount" keeps DateTime.MinValue and 0.
        /// </summary>
        [DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Amount", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Amount", IsRequired = false)]
        public decimal Amount {
            get; set;
        }

        [DBFieldProperty(ColumnName = "Memo", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Memo")]
        public string Memo {
            get; set;
        }

        /// <summary>
        /// Stored as Category_ID through the link's ID member, the same pattern the receive and
        /// spend headers use for their category.
        /// </summary>
        [DBFieldProperty(ColumnName = "Category_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Category")]
        public CategoryLink Category_UID {
            get; set;
        }
    }
    #endregion TRANSFER MONEY
}
