/*
 * Describes one monthly budget amount for an account as a row of GLAccountMonthlyBudgets. Unlike
 * the other ledger tables it has no UID, no APIName, no page container and no BaseTable parent.
 * BudgetID is typed AUTONUMBER and, like Account_ID, has no DataMember, so neither comes from JSON
 * and both stay 0 unless other code assigns them.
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
    /// <summary>
    /// FinancialYear, LastMonthInFinancialYear, Month and Year are plain integers with no range
    /// checks here, so a Month of 0 or 13 passes through unchanged. Amount's column keeps three
    /// decimal places.
    /// </summary>
    [Serializable()]
    [DataContractAttribute()]
    [DBTableProperty(TableName = "GLAccountMonthlyBudgets", IncludeInExtract = true)]
    public class MonthlyBudget
    {
        /// <remarks/>
        [DBFieldProperty(ColumnName = "BudgetID", ColumnType = "AUTONUMBER")]
        public int BudgetID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "FinancialYear", ColumnType = "INTEGER")]
        [DataMemberAttribute(Name = "FinancialYear")]
        public int FinancialYear { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "LastMonthInFinancialYear", ColumnType = "INTEGER")]
        [DataMemberAttribute(Name = "LastMonthInFinancialYear")]
        public int LastMonthInFinancialYear { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Account_ID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Month", ColumnType = "INTEGER")]
        [DataMemberAttribute(Name = "Month")]
        public int Month { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Year", ColumnType = "INTEGER")]
        [DataMemberAttribute(Name = "Year")]
        public int Year { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Amount", ColumnType = "DECIMAL(16,3)")]
        [DataMemberAttribute(Name = "Amount")]
        public decimal Amount { get; set; }
    }
}
