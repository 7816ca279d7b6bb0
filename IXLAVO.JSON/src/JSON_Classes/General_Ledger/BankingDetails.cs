/*
 * Maps banking settings to a BankingDetails table, using a DataContract for the JSON side. Unlike
 * the other general ledger records here, it has no API name and no base class, and it names no
 * parent container.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "BankingDetails", IncludeInExtract = true, PrimaryKey1 = "BankingDetails_UID")]
  public class BankingDetails
  {
    /// <summary>
    /// This property carries no DataMember, so deserializing JSON leaves it unset. It holds only
    /// what code assigns, and BankingDetails_ID below is hashed from it.
    /// </summary>
    [DBFieldProperty(ColumnName = "BankingDetails_UID", ColumnType = "GUID")]
    public Guid BankingDetails_UID { get; set; }

    [DBFieldProperty(ColumnName = "BankingDetails_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal BankingDetails_ID
    {
      get
      {
        return JSON.GUIDToLongIntHash(BankingDetails_UID);
      }
    }

    /// <summary>
    /// CHAR widths such as 9 here and 20, 32, 50, 3, 6 and 12 below fix the column sizes. The
    /// string properties themselves put no limit on length.
    /// </summary>
    [DBFieldProperty(ColumnName = "BSBNumber", ColumnType = "CHAR(9)")]
    [DataMember(Name = "BSBNumber")]
    public string BSBNumber { get; set; }

    [DBFieldProperty(ColumnName = "BankAccountNumber", ColumnType = "CHAR(20)")]
    [DataMember(Name = "BankAccountNumber")]
    public string BankAccountNumber { get; set; }

    [DBFieldProperty(ColumnName = "BankAccountName", ColumnType = "CHAR(32)")]
    [DataMember(Name = "BankAccountName")]
    public string BankAccountName { get; set; }

    [DBFieldProperty(ColumnName = "CompanyTradingName", ColumnType = "CHAR(50)")]
    [DataMember(Name = "CompanyTradingName")]
    public string CompanyTradingName { get; set; }

    [DBFieldProperty(ColumnName = "BankCode", ColumnType = "CHAR(3)")]
    [DataMember(Name = "BankCode")]
    public string BankCode { get; set; }

    /// <summary>
    /// The boolean flags map to BOOLEAN columns, and a JSON key that is missing leaves its flag
    /// false.
    /// </summary>
    [DBFieldProperty(ColumnName = "CreateBankFiles", ColumnType = "BOOLEAN")]
    [DataMember(Name = "CreateBankFiles")]
    public bool CreateBankFiles { get; set; }

    [DBFieldProperty(ColumnName = "DirectEntryUserId", ColumnType = "CHAR(6)")]
    [DataMember(Name = "DirectEntryUserId")]
    public string DirectEntryUserId { get; set; }

    [DBFieldProperty(ColumnName = "IncludeSelfBalancingTransaction", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IncludeSelfBalancingTransaction")]
    public bool IncludeSelfBalancingTransaction { get; set; }

    [DBFieldProperty(ColumnName = "StatementParticulars", ColumnType = "CHAR(12)")]
    [DataMember(Name = "StatementParticulars")]
    public string StatementParticulars { get; set; }
  }
}
