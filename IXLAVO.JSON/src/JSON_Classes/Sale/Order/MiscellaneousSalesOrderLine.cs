/*
 * Maps a miscellaneous sales order line to both a JSON shape and a row of the
 * MiscellaneousSalesOrderLine table, with account, job and tax code kept as nested links that each
 * reduce to one ID column.
 */
using System;
using System.Runtime.Serialization;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Common;

namespace IXLAVO.JSON_Classes.Sale.Order
{
    [DBTableProperty(TableName = "MiscellaneousSalesOrderLine", IncludeInExtract = true)]
    public class MiscellaneousSalesOrderLine : BaseSalesOrderLine
    {
        [DBFieldProperty(ColumnName = "MiscellaneousSalesOrder_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid MiscellaneousSalesOrder_UID { get; set; }

        /// <summary>
        /// Read-only and recomputed from MiscellaneousSalesOrder_UID on every access, so setting
        /// the GUID, which here comes from the JSON "UID" member, changes this key too;
        /// DECIMAL(28,0) holds it as a whole number.
        /// </summary>
        [DBFieldProperty(ColumnName = "MiscellaneousSalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal MiscellaneousSalesOrder_ID => JSON.GUIDToLongIntHash(MiscellaneousSalesOrder_UID);

        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account { get; set; }

        [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Job")]
        public JobLink Job { get; set; }

        [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "TaxCode")]
        public TaxCodeLink TaxCode { get; set; }
    }
}
