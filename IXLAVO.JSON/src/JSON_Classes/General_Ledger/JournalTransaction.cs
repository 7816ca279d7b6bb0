/*
 * Describes general-ledger journal transactions read from the GeneralLedger/JournalTransaction API
 * and the tables they map to. JournalTransactions holds one page of results: Items, a NextPageLink
 * string and an optional Count. Each JournalTransaction is a row keyed on JournalTransaction_UID.
 * It has a single SourceTransaction and a list of JournalTransactionLine children, and both
 * secondary-table attributes take their key value from the JournalTransaction_UID column. Lines
 * refer to accounts and jobs through link objects, and ChildColumnName "ID" names the link member
 * that supplies the Account_ID and Job_ID columns. The dates are non-nullable DateTime marked
 * IsRequired = false, so a missing date deserializes as DateTime.MinValue.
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
using IXLAVO.JSON_Classes.Contact;

namespace IXLAVO.JSON_Classes.General_Ledger
{
    /// <remarks/>
    [Serializable()]
    [DataContractAttribute]
    public class JournalTransactions
    {
        /// <remarks/>
        [DataMemberAttribute(Name = "Items")]
        public List<JournalTransaction> Items;
        /// <remarks/>
        [DataMemberAttribute(Name = "NextPageLink")]
        public string NextPageLink;
        /// <remarks/>
        [DataMemberAttribute(Name = "Count", IsRequired = false)]
        public int Count;
    }
    /// <remarks/>
    [Serializable()]
    [DataContractAttribute]
    [DBTableProperty(TableName = "JournalTransaction", APIName = "GeneralLedger/JournalTransaction", IncludeInExtract = true, PrimaryKey1 = "JournalTransaction_UID", ParentContainer = typeof(JournalTransactions))]
    public class JournalTransaction : BaseTable
    {
        /// <summary>
        /// Taken from the JSON "UID". It is both the table's PrimaryKey1 and the column that the
        /// SourceTransaction and Lines attributes name as PrimaryKey1Value.
        /// </summary>
        [DBFieldProperty(ColumnName = "JournalTransaction_UID", ColumnType = "GUID")]
        [DataMemberAttribute(Name = "UID")]
        public Guid JournalTransaction_UID { get; set; }

        /// <summary>
        /// Computed, not stored. With no setter and no DataMember it never comes from JSON, and it
        /// is stored as a column with scale zero.
        /// </summary>
        [DBFieldProperty(ColumnName = "JournalTransaction_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal JournalTransaction_ID
        {
            // No field caches the result, so the helper rehashes the current UID on every read.
            get { return JSON.GUIDToLongIntHash(JournalTransaction_UID);}
        }

        /// <remarks/>
        [DBFieldProperty(ColumnName = "DisplayID", ColumnType = "CHAR(15)")]
        [DataMemberAttribute(Name = "DisplayID")]
        public string DisplayID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "JournalType", ColumnType = "CHAR(50)")]
        [DataMemberAttribute(Name = "JournalType")]
        public string JournalType { get; set; }
        /// <remarks/>
        [DBSecondaryTableProperty(
          Type = typeof(SourceTransaction),
          PrimaryKey1 = "JournalTransaction_UID",
          PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
          PrimaryKey1Value = "JournalTransaction_UID"
          )]
        [DataMemberAttribute(Name = "SourceTransaction")]
        public SourceTransaction SouceTransaction { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "DateOccurred", ColumnType = "DATETIME")]
        [DataMemberAttribute(Name = "DateOccurred", IsRequired = false)]
        public DateTime DateOccurred { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "DatePosted", ColumnType = "DATETIME")]
        [DataMemberAttribute(Name = "DatePosted", IsRequired = false)]
        public DateTime DatePosted { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Description", ColumnType = "CHAR(255)")]
        [DataMemberAttribute(Name = "Description")]
        public string Description { get; set; }
        /// <remarks/>
        [DBSecondaryTableProperty(
          Type = typeof(JournalTransactionLine),
          PrimaryKey1 = "JournalTransaction_UID",
          PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
          PrimaryKey1Value = "JournalTransaction_UID"
          )]
        [DataMemberAttribute(Name = "Lines")]
        public List<JournalTransactionLine> Line { get; set; }
    }
    /// <summary>
    /// One line of a journal transaction, a child table filled only through
    /// JournalTransaction.Line, which copies the journal's JournalTransaction_UID into each line.
    /// </summary>
    [Serializable()]
    [DataContractAttribute]
    [DBTableProperty(TableName = "JournalTransactionLine", IncludeInExtract = true)]
    public class JournalTransactionLine
    {
        /// <remarks/>
        [DBFieldProperty(ColumnName = "JournalTransaction_UID", ColumnType = "GUID")]
        public Guid JournalTransaction_UID { get; set; }

        /// <remarks/>
        [DBFieldProperty(ColumnName = "JournalTransaction_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal JournalTransaction_ID
        {
            // Hashes the line's own JournalTransaction_UID. That property has no DataMember, so it
            // is not filled from the line's JSON, and this ID can only agree with the parent's
            // JournalTransaction_ID after other code has set the UID to the parent's value.
            get { return JSON.GUIDToLongIntHash(JournalTransaction_UID);}
        }

        /// <remarks/>
        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMemberAttribute(Name = "Account")]
        public AccountLink Account_UID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Amount", ColumnType = "DECIMAL(18,6)")]
        [DataMemberAttribute(Name = "Amount", IsRequired = false)]
        public decimal Amount { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "IsCredit", ColumnType = "BOOLEAN")]
        [DataMemberAttribute(Name = "IsCredit")]
        public bool IsCredit { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMemberAttribute(Name = "Job")]
        public JobLink Job_UID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "LineDescription", ColumnType = "CHAR(255)")]
        [DataMemberAttribute(Name = "LineDescription")]
        public string LineDescription { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "ReconciledDate", ColumnType = "DATETIME")]
        [DataMemberAttribute(Name = "ReconciledDate", IsRequired = false)]
        public DateTime ReconciledDate { get; set; }
    }
}
