/*
 * Maps one inventory item from JSON to the InventoryItem table, keyed by Item_UID and paged
 * through the InventoryItems container. Plain values become columns, and the four account
 * references are AccountLink objects stored as their hashed ID. Custom lists, custom fields, and
 * buying and selling details are nested objects sent to secondary tables, each keyed by this
 * item's Item_UID. Item_ID is the only member computed here rather than read from JSON.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.Common;








namespace IXLAVO.JSON_Classes.Inventory
{
  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "InventoryItem", APIName = "Inventory/Item", IncludeInExtract = true,
   PrimaryKey1 = "Item_UID", ParentContainer = typeof(InventoryItems))]
  public class Item
  {
    [DBFieldProperty(ColumnName = "Item_UID", ColumnType = "GUID")]
    [DataMember(Name = "UID")]
    public Guid Item_UID { get; set; }

    /// <summary>
    /// Hash of Item_UID through JSON.GUIDToLongIntHash, recomputed on every read. It has no
    /// DataMember, so it appears only as a column.
    /// </summary>
    [DBFieldProperty(ColumnName = "Item_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal Item_ID { get { return JSON.GUIDToLongIntHash(Item_UID); } }

    [DBFieldProperty(ColumnName = "Number", ColumnType = "CHAR(30)")]
    [DataMember(Name = "Number")]
    public string Number { get; set; }

    [DBFieldProperty(ColumnName = "Name", ColumnType = "CHAR(30)")]
    [DataMember(Name = "Name")]
    public string Name { get; set; }


    [DBFieldProperty(ColumnName = "IsActive", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsActive")]
    public bool IsActive { get; set; }

    [DBFieldProperty(ColumnName = "Description", ColumnType = "CHAR(255)")]
    [DataMember(Name = "Description")]
    public string Description { get; set; }

    [DBFieldProperty(ColumnName = "UseDescription", ColumnType = "BOOLEAN")]
    [DataMember(Name = "UseDescription")]
    public bool UseDescription { get; set; }




    /// <summary>
    /// The three custom list slots share the CustomList type, the CustomListType and the Item_UID
    /// key. They differ only in CustomListName, which runs from ItemList1 to ItemList3.
    /// </summary>
    [DataMember(Name = "CustomList1")]
    [DBSecondaryTableProperty(Type = typeof(CustomList), IsCustomList = true, CustomListType = "InventoryItem", CustomListName = "ItemList1",
    PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Item_UID")]
    public Common.CustomList CustomList1 { get; set; }

    [DataMember(Name = "CustomList2")]
    [DBSecondaryTableProperty(Type = typeof(CustomList), IsCustomList = true, CustomListType = "InventoryItem", CustomListName = "ItemList2",
    PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Item_UID")]
    public Common.CustomList CustomList2 { get; set; }

    [DataMember(Name = "CustomList3")]
    [DBSecondaryTableProperty(Type = typeof(CustomList), IsCustomList = true, CustomListType = "InventoryItem", CustomListName = "ItemList3",
    PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Item_UID")]
    public Common.CustomList CustomList3 { get; set; }


    /// <summary>
    /// Unlike the custom lists, each custom field also carries IncludeColumn = false, which keeps
    /// it out of the InventoryItem columns. Its secondary table entry, keyed by Item_UID and named
    /// ItemField1 to ItemField3, is then its only storage.
    /// </summary>
    [DBFieldProperty(IncludeColumn = false)]
    [DataMember(Name = "CustomField1")]
    [DBSecondaryTableProperty(Type = typeof(CustomField), IsCustomField = true, CustomFieldType = "InventoryItem", CustomFieldName = "ItemField1",
    PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Item_UID")]
    public CustomField CustomField1 { get; set; }


    [DBFieldProperty(IncludeColumn = false)]
    [DataMember(Name = "CustomField2")]
    [DBSecondaryTableProperty(Type = typeof(CustomField), IsCustomField = true, CustomFieldType = "InventoryItem", CustomFieldName = "ItemField2",
    PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Item_UID")]
    public CustomField CustomField2 { get; set; }


    [DBFieldProperty(IncludeColumn = false)]
    [DataMember(Name = "CustomField3")]
    [DBSecondaryTableProperty(Type = typeof(CustomField), IsCustomField = true, CustomFieldType = "InventoryItem", CustomFieldName = "ItemField3",
    PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Item_UID")]
    public CustomField CustomField3 { get; set; }





    /// <summary>
    /// The four quantities are stored as DECIMAL(16,3). Because IsRequired is false, an omitted
    /// value reads as 0, so a stored 0 may be either a real zero or a missing value.
    /// </summary>
    [DBFieldProperty(ColumnName = "QuantityOnHand", ColumnType = "DECIMAL(16,3)")]
    [DataMember(Name = "QuantityOnHand", IsRequired = false)]
    public decimal QuantityOnHand { get; set; }

    [DBFieldProperty(ColumnName = "QuantityCommitted", ColumnType = "DECIMAL(16,3)")]
    [DataMember(Name = "QuantityCommitted", IsRequired = false)]
    public decimal QuantityCommitted { get; set; }

    [DBFieldProperty(ColumnName = "QuantityOnOrder", ColumnType = "DECIMAL(16,3)")]
    [DataMember(Name = "QuantityOnOrder", IsRequired = false)]
    public decimal QuantityOnOrder { get; set; }

    [DBFieldProperty(ColumnName = "QuantityAvailable", ColumnType = "DECIMAL(16,3)")]
    [DataMember(Name = "QuantityAvailable", IsRequired = false)]
    public decimal QuantityAvailable { get; set; }

    /// <summary>
    /// Cost, value and price use DECIMAL(18,6), which is finer than the quantities.
    /// SellingDetails.BaseSellingPrice uses the same type.
    /// </summary>
    [DBFieldProperty(ColumnName = "AverageCost", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "AverageCost", IsRequired = false)]
    public decimal AverageCost { get; set; }

    [DBFieldProperty(ColumnName = "CurrentValue", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "CurrentValue", IsRequired = false)]
    public decimal CurrentValue { get; set; }

    [DBFieldProperty(ColumnName = "BaseSellingPrice", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "BaseSellingPrice", IsRequired = false)]
    public decimal BaseSellingPrice { get; set; }

    [DBFieldProperty(ColumnName = "IsBrought", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsBrought")]
    public bool IsBrought { get; set; }

    [DBFieldProperty(ColumnName = "IsSold", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsSold")]
    public bool IsSold { get; set; }

    [DBFieldProperty(ColumnName = "IsInventoried", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsInventoried")]
    public bool IsInventoried { get; set; }





    /// <summary>
    /// Each account link puts only its ID in the column. That ID is the hash of the linked
    /// account's UID, which matches that account's Account_ID in the Account table.
    /// </summary>
    [DBFieldProperty(ColumnName = "ExpenseAccount_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "ExpenseAccount")]
    public AccountLink ExpenseAccount { get; set; }





    [DBFieldProperty(ColumnName = "CostOfSalesAccount_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "CostOfSalesAccount")]
    public AccountLink CostOfSalesAccount { get; set; }





    [DBFieldProperty(ColumnName = "IncomeAccount_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "IncomeAccount")]
    public AccountLink IncomeAccount { get; set; }





    [DBFieldProperty(ColumnName = "AssetAccount_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "AssetAccount")]
    public AccountLink AssetAccount { get; set; }





    /// <summary>
    /// The secondary row's BuyingDetails_UID key takes this item's Item_UID, giving one buying
    /// details object per item, and TableName names its target table.
    /// </summary>
    [DBSecondaryTableProperty(Type = typeof(BuyingDetails), PrimaryKey1 = "BuyingDetails_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
      PrimaryKey1Value = "Item_UID", TableName = "InventoryItemBuyingDetails")]
    [DataMember(Name = "BuyingDetails")]
    public BuyingDetails BuyingDetails { get; set; }


    /// <summary>
    /// Keyed in the same way as BuyingDetails. The TableName given here is the same one declared on
    /// SellingDetails itself.
    /// </summary>
    [DBSecondaryTableProperty(Type = typeof(SellingDetails), PrimaryKey1 = "SellingDetails_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
      PrimaryKey1Value = "Item_UID", TableName = "InventoryItemSellingDetails")]
    [DataMember(Name = "SellingDetails")]
    public SellingDetails SellingDetails { get; set; }


    /// <summary>
    /// Only the photo's URI string is kept, in a CHAR(255) column.
    /// </summary>
    [DBFieldProperty(ColumnName = "PhotoURI", ColumnType = "CHAR(255)")]
    [DataMember(Name = "PhotoURI")]
    public string PhotoURI { get; set; }

  }
}
