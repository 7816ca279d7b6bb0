/*
 * Holds one account's budget for one financial year and sits between GeneralLedgerBudget and
 * MonthlyBudget in the budget tree. The account is a nested AccountLink that is stored as its
 * hashed ID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IXLAVO.JSON_Classes.Common;

namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "AccountBudget",  IncludeInExtract = true, DropAfterExtract = true)]
  public class AccountBudget
  {
    [DBFieldProperty(ColumnName = "FinancialYear", ColumnType = "INTEGER")]
    [DataMember(Name = "FinancialYear")]
    public int FinancialYear { get; set; }

    [DBFieldProperty(ColumnName = "LastMonthInFinancialYear", ColumnType = "INTEGER")]
    [DataMember(Name = "LastMonthInFinancialYear")]
    public int LastMonthInFinancialYear { get; set; }

    [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "Account")]
    public AccountLink Account_UID { get; set; }

    /// <summary>
    /// Exposed so that the MonthlyBudgets attribute can name it as a key. Reading it requires
    /// Account_UID to be non-null; otherwise it throws NullReferenceException.
    /// </summary>
    public decimal Account_ID { get { return Account_UID.ID; } }

    /// <summary>
    /// Each MonthlyBudget row takes FinancialYear, LastMonthInFinancialYear and Account_ID from
    /// this row as its three keys.
    /// </summary>
    [DBSecondaryTableProperty(Type = typeof(MonthlyBudget),
      PrimaryKey1 = "FinancialYear", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "FinancialYear",
      PrimaryKey2 = "LastMonthInFinancialYear", PrimaryKey2Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey2Value = "LastMonthInFinancialYear",
      PrimaryKey3 = "Account_ID", PrimaryKey3Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey3Value = "Account_ID")]
    [DataMember(Name = "MonthlyBudgets")]
    public List<MonthlyBudget> MonthlyBudgets { get; set; }
  }
}
