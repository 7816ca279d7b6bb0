/*
 * Maps one service sales order line to a ServiceSalesOrderLine row and its JSON shape, with job,
 * account and tax code kept as nested links that each reduce to one ID column.
 */
using System;
using System.Runtime.Serialization;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Common;

namespace IXLAVO.JSON_Classes.Sale.Order
{
    [DBTableProperty(TableName = "ServiceSalesOrderLine", IncludeInExtract = true)]
    public class ServiceSalesOrderLine : BaseSalesOrderLine
    {
        /// <summary>
        /// No DataMember is declared, so the JSON line names no member for this parent key;
        /// ServiceSalesOrder.Lines pairs it with the order's GUID column.
        /// </summary>
        [DBFieldProperty(ColumnName = "ServiceSalesOrder_UID", ColumnType = "GUID")]
        public Guid ServiceSalesOrder_UID { get; set; }

        [DBFieldProperty(ColumnName = "ServiceSalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal ServiceSalesOrder_ID => JSON.GUIDToLongIntHash(ServiceSalesOrder_UID);

        [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Job")]
        public JobLink Job { get; set; }

        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account { get; set; }

        [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "TaxCode")]
        public TaxCodeLink TaxCode { get; set; }


    }
}
