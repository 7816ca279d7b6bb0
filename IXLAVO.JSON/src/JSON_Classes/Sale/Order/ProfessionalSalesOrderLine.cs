/*
 * Maps one professional sales order line to a ProfessionalSalesOrderLine table row and its JSON
 * shape; it is the Type named by the DBSecondaryTableProperty on ProfessionalSalesOrder.Lines.
 */
using System;
using System.Runtime.Serialization;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Common;

namespace IXLAVO.JSON_Classes.Sale.Order
{
    [DBTableProperty(TableName = "ProfessionalSalesOrderLine", IncludeInExtract = true)]
    public class ProfessionalSalesOrderLine : BaseSalesOrderLine
    {
        /// <summary>
        /// Has no DataMember, so no JSON member is named for it; the secondary-table attribute on
        /// ProfessionalSalesOrder.Lines pairs this column with the parent order's key.
        /// </summary>
        [DBFieldProperty(ColumnName = "ProfessionalSalesOrder_UID", ColumnType = "GUID")]
        public Guid ProfessionalSalesOrder_UID { get; set; }

        /// <summary>
        /// Has no setter and is recomputed from the GUID on every read.
        /// </summary>
        [DBFieldProperty(ColumnName = "ProfessionalSalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal ProfessionalSalesOrder_ID => JSON.GUIDToLongIntHash(ProfessionalSalesOrder_UID);

        [DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date { get; set; }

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
