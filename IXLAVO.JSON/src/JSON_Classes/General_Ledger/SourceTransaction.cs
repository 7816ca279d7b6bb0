/*
 * Describes the transaction that a journal entry came from, stored as a SourceTransaction row
 * keyed on SourceTransaction_UID that also carries the parent's JournalTransaction_UID. Only UID,
 * TransactionType and URI come from JSON, and both ID columns are hashed from their GUIDs on each
 * read.
 */
using System;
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
    [DBTableProperty(TableName = "SourceTransaction", IncludeInExtract = true, PrimaryKey1 = "SourceTransaction_UID")]
    public class SourceTransaction
    {
        /// <remarks/>
        [DBFieldProperty(ColumnName = "JournalTransaction_UID", ColumnType = "GUID")]
        public Guid JournalTransaction_UID { get; set; }

        /// <summary>
        /// The property name JournalTransactionID differs from its column name
        /// JournalTransaction_ID; the attribute records the column name.
        /// </summary>
        [DBFieldProperty(ColumnName = "JournalTransaction_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal JournalTransactionID
        {
            // Depends on JournalTransaction_UID, which has no DataMember, so the result reflects
            // whatever value other code assigns to that UID and the unset default until then.
            get { return JSON.GUIDToLongIntHash(JournalTransaction_UID);}
        }

        /// <remarks/>
        [DBFieldProperty(ColumnName = "SourceTransaction_UID", ColumnType = "GUID")]
        [DataMemberAttribute(Name = "UID")]
        public Guid SourceTransaction_UID { get; set; }

        /// <summary>
        /// Derived from the JSON-supplied SourceTransaction_UID. It is read-only and left out of
        /// JSON.
        /// </summary>
        [DBFieldProperty(ColumnName = "SourceTransaction_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal SourceTransaction_ID
        {
            // Rehashes the UID through the same helper every time the property is read.
            get { return JSON.GUIDToLongIntHash(SourceTransaction_UID);}
        }

        /// <remarks/>
        [DBFieldProperty(ColumnName = "TransactionType", ColumnType = "CHAR(30)")]
        [DataMemberAttribute(Name = "TransactionType")]
        public string TransactionType { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "URI", ColumnType = "CHAR(255)")]
        [DataMemberAttribute(Name = "URI")]
        public string URI { get; set; }
    }
}
