/*
 * Describes linked accounts read from the GeneralLedger/LinkedAccount API. LinkedAccounts is the
 * page container, with Items, NextPageLink and an optional Count. Each LinkedAccount becomes a
 * LinkedAccount row keyed on LinkedAccount_UID. Besides its derived ID, a row holds a description
 * and an AccountLink. ChildColumnName "ID" names the link member that fills the Account_ID column,
 * so the row stores the account's hashed ID rather than its GUID.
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

namespace IXLAVO.JSON_Classes.General_Ledger
{
    /// <remarks/>
    [Serializable()]
    [DataContractAttribute]
    public class LinkedAccounts
    {
        /// <remarks/>
        [DataMemberAttribute(Name = "Items")]
        public List<LinkedAccount> Items;
        /// <remarks/>
        [DataMemberAttribute(Name = "NextPageLink")]
        public string NextPageLink;
        /// <remarks/>
        [DataMemberAttribute(Name = "Count", IsRequired = false)]
        public int Count;
    }
    /// <remarks/>
    [Serializable()]
    [DataContractAttribute()]
    [DBTableProperty(TableName = "LinkedAccount", APIName = "GeneralLedger/LinkedAccount", IncludeInExtract = true, PrimaryKey1 = "LinkedAccount_UID", ParentContainer = typeof(LinkedAccounts))]
    public class LinkedAccount : BaseTable
    {
        /// <remarks/>
        [DBFieldProperty(ColumnName = "LinkedAccount_UID", ColumnType = "GUID")]
        [DataMemberAttribute(Name = "UID")]
        public Guid LinkedAccount_UID { get; set; }

        /// <remarks/>
        [DBFieldProperty(ColumnName = "LinkedAccount_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal LinkedAccount_ID
        {
            // Recomputed from LinkedAccount_UID on every read. There is no setter and no
            // DataMember, so JSON never supplies this value and it cannot be assigned.
            get { return JSON.GUIDToLongIntHash(LinkedAccount_UID);}
        }

        /// <remarks/>
        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMemberAttribute(Name = "Account")]
        public AccountLink Account_UID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Description", ColumnType = "CHAR(255)")]
        [DataMemberAttribute(Name = "Description")]
        public string Description { get; set; }
    }
}
