/*
 * Selling settings for one inventory item, stored in the table that Item names as its
 * SellingDetails secondary table. SellingDetails_UID is not filled from JSON; Item's attribute
 * names Item_UID as its value, and SellingDetails_ID is the hash of it.
 */
using System;
using System.Runtime.Serialization;


namespace IXLAVO.JSON_Classes.Inventory
{
  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "InventoryItemSellingDetails", IncludeInExtract = true, PrimaryKey1 = "SellingDetails_UID")]
  public class SellingDetails
  {
    [DBFieldProperty(ColumnName = "SellingDetails_UID", ColumnType = "GUID")]
    public Guid SellingDetails_UID { get; set; }

    [DBFieldProperty(ColumnName = "SellingDetails_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal SellingDetails_ID { get { return JSON.GUIDToLongIntHash(SellingDetails_UID); } }


    /// <summary>
    /// This column is DECIMAL(18,6), as Item.BaseSellingPrice is.
    /// </summary>
    [DBFieldProperty(ColumnName = "BaseSellingPrice", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "BaseSellingPrice")]
    public decimal BaseSellingPrice { get; set; }


    [DBFieldProperty(ColumnName = "SellingUnitOfMeasure", ColumnType = "CHAR(255)")]
    [DataMember(Name = "SellingUnitOfMeasure")]
    public string SellingUnitOfMeasure { get; set; }


    /// <summary>
    /// Held as a string and stored as CHAR(255), not as a numeric column.
    /// </summary>
    [DBFieldProperty(ColumnName = "ItemsPerSellingUnit", ColumnType = "CHAR(255)")]
    [DataMember(Name = "ItemsPerSellingUnit")]
    public string ItemsPerSellingUnit { get; set; }


    /// <summary>
    /// The column stores the ID member of the TaxCodeLink, with the same column name and type as
    /// Account's TaxCode_ID.
    /// </summary>
    [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "TaxCode")]
    public General_Ledger.TaxCodeLink TaxCode_UID { get; set; }


    /// <summary>
    /// Omitted in JSON, it reads as false.
    /// </summary>
    [DBFieldProperty(ColumnName = "IsTaxInclusive", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsTaxInclusive", IsRequired = false)]
    public bool IsTaxInclusive { get; set; }


    [DBFieldProperty(ColumnName = "CalculateSalesTaxOn", ColumnType = "CHAR(20)")]
    [DataMember(Name = "CalculateSalesTaxOn")]
    public string CalculateSalesTaxOn { get; set; }


    [DBFieldProperty(ColumnName = "PriceMatrixURI", ColumnType = "CHAR(255)")]
    [DataMember(Name = "PriceMatrixURI")]
    public string PriceMatrixURI { get; set; }

  }
}
