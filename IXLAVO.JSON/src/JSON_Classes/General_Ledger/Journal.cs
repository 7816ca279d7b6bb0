/*
 * Maps general journal entries for the GeneralLedger/GeneralJournal contract. GeneralJournals is
 * the page container, GeneralJournal is one header row, and its Lines list holds
 * GeneralJournalLines rows stored in a separate table. Each line's Journal_UID carries no
 * DataMember, so it is not read from the JSON; the secondary table attribute pairs it with the
 * header's Journal_UID column instead. Both classes hash that UID into a decimal Journal_ID, so a
 * header and its lines share one ID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DataContract]
  public class GeneralJournals
  {
    [DataMember(Name = "Items")]
    public List<GeneralJournal> Items;

    [DataMember(Name = "NextPageLink")]
    public string NextPageLink;

    [DataMember(Name = "Count", IsRequired = false)]
    public int Count;
  }

  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "GeneralJournal",
                 APIName = "GeneralLedger/GeneralJournal", IncludeInExtract = true, PrimaryKey1 = "Journal_UID", ParentContainer = typeof(GeneralJournals))]
  public class GeneralJournal : Common.BaseTable
  {
    [DBFieldProperty(ColumnName = "Journal_UID", ColumnType = "GUID")]
    [DataMember(Name = "UID")]
    public Guid Journal_UID { get; set; }

    [DBFieldProperty(ColumnName = "Journal_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal Journal_ID
    {
      get
      {
        return JSON.GUIDToLongIntHash(Journal_UID);
      }
    }

    [DBFieldProperty(ColumnName = "DisplayID", ColumnType = "CHAR(8)")]
    [DataMember(Name = "DisplayID")]
    public string DisplayID { get; set; }

    /// <summary>
    /// Because IsRequired is false, a journal without DateOccurred keeps DateTime's default value.
    /// </summary>
    [DBFieldProperty(ColumnName = "DateOccurred", ColumnType = "DATETIME")]
    [DataMember(Name = "DateOccurred", IsRequired = false)]
    public DateTime DateOccurred { get; set; }

    [DBFieldProperty(ColumnName = "IsTaxInclusive", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsTaxInclusive")]
    public bool IsTaxInclusive { get; set; }

    [DBFieldProperty(ColumnName = "Memo", ColumnType = "CHAR(255)")]
    [DataMember(Name = "Memo")]
    public string Memo { get; set; }

    [DBFieldProperty(ColumnName = "GSTReportingMethod", ColumnType = "CHAR(10)")]
    [DataMember(Name = "GSTReportingMethod")]
    public string GSTReportingMethod { get; set; }

    [DBFieldProperty(ColumnName = "IsYearEndAdjustment", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsYearEndAdjustment")]
    public bool IsYearEndAdjustment { get; set; }

    /// <summary>
    /// Category_ID is filled from the embedded CategoryLink's ID. That ID uses the same hash
    /// Category.Category_ID gives for the UID, so the column matches the Category table.
    /// </summary>
    [DBFieldProperty(ColumnName = "Category_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "Category")]
    public CategoryLink Category_UID { get; set; }

    /// <summary>
    /// Unlike JobBudget, which keys its details by the hashed Job_ID, this list is keyed by the
    /// Journal_UID GUID column on both sides.
    /// </summary>
    [DBSecondaryTableProperty(Type = typeof(GeneralJournalLines), PrimaryKey1 = "Journal_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Journal_UID")]
    [DataMember(Name = "Lines")]
    public List<GeneralJournalLines> Lines { get; set; }
  }

  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "GeneralJournalLines", IncludeInExtract = true)]
  public class GeneralJournalLines
  {
    [DBFieldProperty(ColumnName = "Journal_UID", ColumnType = "GUID")]
    public Guid Journal_UID { get; set; }

    [DBFieldProperty(ColumnName = "Journal_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal Journal_ID
    {
      get
      {
        return JSON.GUIDToLongIntHash(Journal_UID);
      }
    }

    /// <summary>
    /// RowID is read from the JSON. The GeneralJournalLines table attribute declares no primary
    /// key.
    /// </summary>
    [DBFieldProperty(ColumnName = "RowID", ColumnType = "INTEGER")]
    [DataMember(Name = "RowID")]
    public int RowID { get; set; }

    [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "Account")]
    public AccountLink Account_UID { get; set; }

    [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "Job")]
    public JobLink Job_UID { get; set; }

    [DBFieldProperty(ColumnName = "Memo", ColumnType = "CHAR(255)")]
    [DataMember(Name = "Memo")]
    public string Memo { get; set; }

    [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "TaxCode")]
    public TaxCodeLink TaxCode_UID { get; set; }

    /// <summary>
    /// DECIMAL(18,6) holds up to 12 integer digits and 6 decimals, for example 999999999999.999999.
    /// A missing Amount or TaxAmount stays 0.
    /// </summary>
    [DBFieldProperty(ColumnName = "Amount", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "Amount", IsRequired = false)]
    public decimal Amount { get; set; }

    [DBFieldProperty(ColumnName = "IsCredit", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsCredit")]
    public bool IsCredit { get; set; }

    [DBFieldProperty(ColumnName = "TaxAmount", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "TaxAmount", IsRequired = false)]
    public decimal TaxAmount { get; set; }

    /// <summary>
    /// When IsOverriddenTaxAmount is missing from the JSON it reads as false, alongside a TaxAmount
    /// that stays 0 if it is also missing.
    /// </summary>
    [DBFieldProperty(ColumnName = "IsOverriddenTaxAmount", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsOverriddenTaxAmount")]
    public bool IsOverriddenTaxAmount { get; set; }

    [DBFieldProperty(ColumnName = "RowVersion", ColumnType = "DOUBLE")]
    [DataMember(Name = "RowVersion")]
    public string RowVersion { get; set; }
  }
}
