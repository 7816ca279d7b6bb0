/*
 * Abstract data contract for the fields shared by invoice lines, mapping each JSON key to a
 * column. Unlike BaseInvoice, it does not derive from BaseTable.
 */
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Sale;
using System;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Sale
{
    [DataContract()]
    [Serializable()]
    public abstract class BaseInvoiceLine
    {
        /// <summary>
        /// RowID is an int, so a missing key leaves it at 0.
        /// </summary>
        [DBFieldProperty(ColumnName = "RowID", ColumnType = "INTEGER")]
        [DataMember(Name = "RowID")]
        public int RowID { get; set; }
        [DBFieldProperty(ColumnName = "Type", ColumnType = "CHAR(20)")]
        [DataMember(Name = "Type")]
        public string Type { get; set; }
        [DBFieldProperty(ColumnName = "Description", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Description")]
        public string Description { get; set; }
        [DBFieldProperty(ColumnName = "Total", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Total", IsRequired = false)]
        public decimal Total { get; set; }
        /// <summary>
        /// Job and TaxCode arrive as link objects and are stored through their ID member.
        /// </summary>
        [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Job")] 
        public JobLink Job_UID { get; set; }
        [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "TaxCode")] 
        public TaxCodeLink TaxCode_UID { get; set; }
        /// <summary>
        /// RowVersion is read as a string although its column is declared DOUBLE.
        /// </summary>
        [DBFieldProperty(ColumnName = "RowVersion", ColumnType = "DOUBLE")]
        [DataMember(Name = "RowVersion")]
        public string RowVersion { get; set; }
    }
}
