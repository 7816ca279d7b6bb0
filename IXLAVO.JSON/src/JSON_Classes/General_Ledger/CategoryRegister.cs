/*
 * Maps category register figures between the GeneralLedger/CategoryRegister contract and a
 * CategoryRegister table, with CategoriesRegister as the page container. The figures are monthly
 * Activity and YearEndActivity per category and account. Rows have no UID of their own: the table
 * attribute names no primary key, and the class does not derive from Common.BaseTable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DataContract]
  public class CategoriesRegister
  {
    [DataMember(Name = "Items")]
    public List<CategoryRegister> Items;

    [DataMember(Name = "NextPageLink")]
    public string NextPageLink;

    [DataMember(Name = "Count", IsRequired = false)]
    public int Count;
  }

  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "CategoryRegister",
                              APIName = "GeneralLedger/CategoryRegister", IncludeInExtract = true, ParentContainer = typeof(CategoriesRegister))]
  public class CategoryRegister
  {
    /// <summary>
    /// Holds a CategoryLink. ChildColumnName ID makes the CategoryRegister_ID column take the
    /// link's ID member, which is the hash of the category UID.
    /// </summary>
    [DBFieldProperty(ColumnName = "CategoryRegister_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "Category")]
    public CategoryLink CategoryRegister_UID { get; set; }

    [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "Account")]
    public AccountLink Account_UID { get; set; }


    /// <summary>
    /// Because IsRequired is false, a row without Year or Month keeps 0 for it.
    /// </summary>
    [DBFieldProperty(ColumnName = "Year", ColumnType = "INTEGER")]
    [DataMember(Name = "Year", IsRequired = false)]
    public int Year { get; set; }


    [DBFieldProperty(ColumnName = "Month", ColumnType = "INTEGER")]
    [DataMember(Name = "Month", IsRequired = false)]
    public int Month { get; set; }


    [DBFieldProperty(ColumnName = "Activity", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "Activity", IsRequired = false)]
    public decimal Activity { get; set; }


    [DBFieldProperty(ColumnName = "YearEndActivity", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "YearEndActivity", IsRequired = false)]
    public decimal YearEndActivity { get; set; }


    [DBFieldProperty(ColumnName = "RowVersion", ColumnType = "DOUBLE")]
    [DataMember(Name = "RowVersion")]
    public string RowVersion { get; set; }
  }
}
