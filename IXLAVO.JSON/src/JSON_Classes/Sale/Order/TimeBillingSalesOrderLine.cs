/*
 * Maps one time-billing order line to a TimeBillingSalesOrderLine row and its JSON shape: hours,
 * units and rate as two-decimal amounts, plus activity, item, job and tax code as nested links
 * that each reduce to one numeric column.
 */
using System;
using System.Runtime.Serialization;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Inventory;

namespace IXLAVO.JSON_Classes.Sale.Order
{
    [DBTableProperty(TableName = "TimeBillingSalesOrderLine", IncludeInExtract = true)]
    public class TimeBillingSalesOrderLine : BaseSalesOrderLine
    {
        /// <summary>
        /// Takes its value from the line's JSON "UID" member, and the numeric key below is derived
        /// from it, so whatever GUID arrives there decides TimeBillingSalesOrder_ID.
        /// </summary>
        [DBFieldProperty(ColumnName = "TimeBillingSalesOrder_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid TimeBillingSalesOrder_UID { get; set; }

        [DBFieldProperty(ColumnName = "TimeBillingSalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal TimeBillingSalesOrder_ID => JSON.GUIDToLongIntHash(TimeBillingSalesOrder_UID);
        
        [DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date { get; set; }

        [DBFieldProperty(ColumnName = "Hours", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Hours", IsRequired = false)]
        public decimal Hours { get; set; }

        /// <summary>
        /// Stored in a column named Activity, not Activity_ID; ChildColumnName points at the link's
        /// ID member, and Item below follows the same pattern.
        /// </summary>
        [DBFieldProperty(ColumnName = "Activity", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Activity")]
        public ActivityLink Activity { get; set; }

        [DBFieldProperty(ColumnName = "Units", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Units", IsRequired = false)]
        public decimal Units { get; set; }

        [DBFieldProperty(ColumnName = "Item", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Item")]
        public ItemLink Item { get; set; }

        /// <summary>
        /// Rate is carried as received and is not computed from Hours or Units here; a missing
        /// value stays 0.
        /// </summary>
        [DBFieldProperty(ColumnName = "Rate", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Rate", IsRequired = false)]
        public decimal Rate { get; set; }

        [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Job")]
        public JobLink Job { get; set; }

        [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "TaxCode")]
        public TaxCodeLink TaxCode { get; set; }


    }
}
