/*
 * Maps the accounting properties endpoint. AccountingPropertiesList is the paged JSON wrapper, and
 * each AccountingProperties item becomes a row of the AccountingProperties table. Unlike Account,
 * the table attribute names no primary key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DataContract]
  public class AccountingPropertiesList
  {
    [DataMember(Name = "Items")]
    public List<AccountingProperties> Items;

    [DataMember(Name = "NextPageLink")]
    public string NextPageLink;

    /// <summary>
    /// A response that omits Count leaves it at 0.
    /// </summary>
    [DataMember(Name = "Count", IsRequired = false)]
    public int Count;
  }

  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "AccountingProperties", APIName = "GeneralLedger/AccountingProperties", IncludeInExtract = true,
    ParentContainer = typeof(AccountingPropertiesList))]
  public class AccountingProperties
  {
    /// <summary>
    /// If the JSON omits it, it stays default(DateTime), which is DateTime.MinValue, because
    /// IsRequired is false.
    /// </summary>
    [DBFieldProperty(ColumnName = "ConversionDate", ColumnType = "DATETIME")]
    [DataMember(Name = "ConversionDate", IsRequired = false)]
    public DateTime ConversionDate { get; set; }

    [DBFieldProperty(ColumnName = "CurrentFinancialYear", ColumnType = "INTEGER")]
    [DataMember(Name = "CurrentFinancialYear", IsRequired = false)]
    public int CurrentFinancialYear { get; set; }

    [DBFieldProperty(ColumnName = "LastMonthFinancialYear", ColumnType = "INTEGER")]
    [DataMember(Name = "LastMonthFinancialYear", IsRequired = false)]
    public int LastMonthFinancialYear { get; set; }

    [DBFieldProperty(ColumnName = "RowVersion", ColumnType = "DOUBLE")]
    [DataMember(Name = "RowVersion")]
    public string RowVersion { get; set; }

  }
}
