/*
 * Top of a three-level budget tree: AccountBudgets wraps a page of GeneralLedgerBudget rows, each
 * holds AccountBudget rows per account, and each of those holds MonthlyBudget rows. The key
 * attributes refer to FinancialYear and LastMonthInFinancialYear by name string. Renaming either
 * property at one level therefore means updating those strings at the other levels.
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
  public class AccountBudgets
    {
    [DataMember(Name = "Items")]
    public List<GeneralLedgerBudget> Items;

    [DataMember(Name = "NextPageLink")]
    public string NextPageLink;

    [DataMember(Name = "Count", IsRequired = false)]
    public int Count;
  }

  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "GeneralLedgerBudgets", APIName = "GeneralLedger/AccountBudget", IncludeInExtract = true,
    PrimaryKey1 = "FinancialYear", ParentContainer = typeof(AccountBudgets),  DropAfterExtract = true)]
  public class GeneralLedgerBudget
  {
    [DBFieldProperty(ColumnName = "FinancialYear", ColumnType = "INTEGER")]
    [DataMember(Name = "FinancialYear")]
    public int FinancialYear { get; set; }

    [DBFieldProperty(ColumnName = "LastMonthInFinancialYear", ColumnType = "INTEGER")]
    [DataMember(Name = "LastMonthInFinancialYear")]
    public int LastMonthInFinancialYear { get; set; }







    [DBSecondaryTableProperty(Type = typeof(AccountBudget),
      PrimaryKey1 = "FinancialYear", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "FinancialYear",
      PrimaryKey2 = "LastMonthInFinancialYear", PrimaryKey2Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey2Value = "LastMonthInFinancialYear")]
    [DataMember(Name = "Budgets")]
    public List<AccountBudget> Line { get; set; }


  }
}
