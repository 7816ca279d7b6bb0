/*
 * Holds the GeneralLedger/Category contract. Categories is one page of results with Items, a
 * NextPageLink and a Count; Category is one row of the Category table; CategoryLink is the short
 * reference that other records embed. Category and CategoryLink both turn their UID into a decimal
 * ID through JSON.GUIDToLongIntHash. As a result, a category row and any link to it get the same
 * ID from the same UID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DataContract]
  public class Categories
  {
    [DataMember(Name = "Items")]
    public List<Category> Items;

    [DataMember(Name = "NextPageLink")]
    public string NextPageLink;

    [DataMember(Name = "Count", IsRequired = false)]
    public int Count;
  }

  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "Category",
                   APIName = "GeneralLedger/Category", IncludeInExtract = true, PrimaryKey1 = "Category_UID", ParentContainer = typeof(Categories))]
  public class Category : Common.BaseTable
  {
    [DBFieldProperty(ColumnName = "Category_UID", ColumnType = "GUID")]
    [DataMember(Name = "UID")]
    public Guid Category_UID { get; set; }

    [DBFieldProperty(ColumnName = "Category_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal Category_ID
    {
      get
      {
        return JSON.GUIDToLongIntHash(Category_UID);
      }
    }

    [DBFieldProperty(ColumnName = "DisplayID", ColumnType = "CHAR(10)")]
    [DataMember(Name = "DisplayID")]
    public string DisplayID { get; set; }

    [DBFieldProperty(ColumnName = "Name", ColumnType = "CHAR(30)")]
    [DataMember(Name = "Name")]
    public string Name { get; set; }

    [DBFieldProperty(ColumnName = "Description", ColumnType = "CHAR(255)")]
    [DataMember(Name = "Description")]
    public string Description { get; set; }

    [DBFieldProperty(ColumnName = "IsActive", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsActive")]
    public bool IsActive { get; set; }
  }

  [Serializable]
  [DataContract]
  public class CategoryLink
  {
    [DataMember(Name = "UID")]
    public Guid UID { get; set; }

    /// <summary>
    /// Recomputed on each read with the same hash as Category_ID, so columns fed by a link's ID
    /// line up with the Category_ID column. It is not part of the JSON.
    /// </summary>
    public decimal ID
    {
      get
      {
        return JSON.GUIDToLongIntHash(UID);
      }
    }

    [DataMember(Name = "Name")]
    public string Name { get; set; }

    [DataMember(Name = "DisplayID")]
    public string DisplayID { get; set; }

    [DataMember(Name = "URI")]
    public string URI { get; set; }
  }
}
