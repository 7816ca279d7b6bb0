/*
 * Restocking settings for an inventory item, mapped to the InventoryItemRestockingInformation
 * table and keyed by RestockingInformation_UID. That key has no DataMember, so the JSON never
 * supplies it, and RestockingInformation_ID is hashed from whatever value it holds.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace IXLAVO.JSON_Classes.Inventory
{
  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "InventoryItemRestockingInformation", IncludeInExtract = true, PrimaryKey1 = "RestockingInformation_UID")]
  public class RestockingInformation
  {
    [DBFieldProperty(ColumnName = "RestockingInformation_UID", ColumnType = "GUID")]
    public Guid RestockingInformation_UID { get; set; }

    [DBFieldProperty(ColumnName = "RestockingInformation_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal RestockingInformation_ID { get { return JSON.GUIDToLongIntHash(RestockingInformation_UID); } }


    /// <summary>
    /// Omitted in JSON, it reads as 0.
    /// </summary>
    [DBFieldProperty(ColumnName = "MinimumLevelForRestockingAlert", ColumnType = "DECIMAL(16,3)")]
    [DataMember(Name = "MinimumLevelForRestockingAlert", IsRequired = false)]
    public decimal MinimumLevelForRestockingAlert { get; set; }


    /// <summary>
    /// The column holds the ID member of the SupplierLink object as DECIMAL(28,0), not the object
    /// itself.
    /// </summary>
    [DBFieldProperty(ColumnName = "Supplier_UID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "Supplier")]
    public IXLAVO.JSON_Classes.Contact.SupplierLink Supplier_UID { get; set; }


    [DBFieldProperty(ColumnName = "SupplierItemNumber", ColumnType = "CHAR(30)")]
    [DataMember(Name = "SupplierItemNumber")]
    public string SupplierItemNumber { get; set; }


    /// <summary>
    /// Omitted in JSON, it reads as 0.
    /// </summary>
    [DBFieldProperty(ColumnName = "DefaultOrderQuantity", ColumnType = "DECIMAL(16,3)")]
    [DataMember(Name = "DefaultOrderQuantity", IsRequired = false)]
    public decimal DefaultOrderQuantity { get; set; }
  }
}
