/*
 * Maps one account register row, an account's figures for a single year and month, between the
 * GeneralLedger/AccountRegister JSON contract and an AccountRegister table. DataMember attributes
 * give the JSON keys, and DBFieldProperty attributes give each member's column name and SQL-style
 * type. Paged results are held by AccountsRegister, which is named as the parent container. The
 * decimal ID column is not stored: it is derived from the UID each time it is read.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "AccountRegister",
                   APIName = "GeneralLedger/AccountRegister", IncludeInExtract = true, PrimaryKey1 = "AccountRegister_UID", ParentContainer = typeof(AccountsRegister))]
  public class AccountRegister : Common.BaseTable
  {
    [DBFieldProperty(ColumnName = "AccountRegister_UID", ColumnType = "GUID")]
    [DataMember(Name = "UID")]
    public Guid AccountRegister_UID { get; set; }

    /// <summary>
    /// There is no DataMember here, so the ID never comes from or goes into the JSON. It is
    /// recomputed from AccountRegister_UID on each read, so changing the UID changes the ID.
    /// </summary>
    [DBFieldProperty(ColumnName = "AccountRegister_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal AccountRegister_ID
    {
      get
      {
        return JSON.GUIDToLongIntHash(AccountRegister_UID);
      }
    }


    [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "Account")]
    public AccountLink Account_UID { get; set; }


    [DBFieldProperty(ColumnName = "Year", ColumnType = "INTEGER")]
    [DataMember(Name = "Year", IsRequired = false)]
    public int Year { get; set; }


    [DBFieldProperty(ColumnName = "Month", ColumnType = "INTEGER")]
    [DataMember(Name = "Month", IsRequired = false)]
    public int Month { get; set; }


    [DBFieldProperty(ColumnName = "Activity", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "Activity", IsRequired = false)]
    public decimal Activity { get; set; }


    [DBFieldProperty(ColumnName = "Adjustment", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "Adjustment", IsRequired = false)]
    public decimal Adjustment { get; set; }


    [DBFieldProperty(ColumnName = "YearEndActivity", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "YearEndActivity", IsRequired = false)]
    public decimal YearEndActivity { get; set; }


    [DBFieldProperty(ColumnName = "YearEndAdjustment", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "YearEndAdjustment", IsRequired = false)]
    public decimal YearEndAdjustment { get; set; }
  }
}
