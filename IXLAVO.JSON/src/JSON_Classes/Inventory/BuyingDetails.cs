/*
 * Describes an inventory item's buying data as a JSON data contract, with table and column
 * mappings for an extract, plus a paged container for items. Under DataContract only DataMember
 * members take part in JSON, so BuyingDetails_UID is never read from JSON and has to be assigned
 * by code. Its ID column is then derived from it. RestockingInformation goes to its own secondary
 * table, keyed from this record's BuyingDetails_UID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using IXLAVO.JSON_Classes.General_Ledger;

namespace IXLAVO.JSON_Classes.Inventory
{
    [DataContract, Serializable, DBTableProperty(TableName = "InventoryItemBuyingDetails", IncludeInExtract = true, PrimaryKey1 = "BuyingDetails_UID")]
    public class BuyingDetails
    {
        [DBFieldProperty(ColumnName = "BuyingDetails_UID", ColumnType = "GUID")]
        public Guid BuyingDetails_UID { get; set; }

        /// <summary>
        /// Computed on every read from BuyingDetails_UID, with no setter, so it always follows the
        /// current GUID and is never part of the JSON.
        /// </summary>
        [DBFieldProperty(ColumnName = "BuyingDetails_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal BuyingDetails_ID { get { return JSON.GUIDToLongIntHash(BuyingDetails_UID); } }

        [DataMember(Name = "LastPurchasePrice"), DBFieldProperty(ColumnName = "LastPurchasePrice", ColumnType = "DECIMAL(12,6)")]
        public decimal LastPurchasePrice { get; set; }

        [DataMember(Name = "StandardCost"), DBFieldProperty(ColumnName = "StandardCost", ColumnType = "DECIMAL(12,6)")]
        public decimal StandardCost { get; set; }

        [DataMember(Name = "BuyingUnitOfMeasure"), DBFieldProperty(ColumnName = "BuyingUnitOfMeasure", ColumnType = "CHAR(255)")]
        public string BuyingUnitOfMeasure { get; set; }

        /// <summary>
        /// Kept as text both in JSON and in its CHAR(255) column, so no numeric parsing happens in
        /// this class.
        /// </summary>
        [DataMember(Name = "ItemsPerBuyingUnit"), DBFieldProperty(ColumnName = "ItemsPerBuyingUnit", ColumnType = "CHAR(255)")]
        public string ItemsPerBuyingUnit { get; set; }

        [DataMember(Name = "TaxCode"), DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        public TaxCodeLink TaxCode_UID { get; set; }

        [DataMember(Name = "RestockingInformation"), DBSecondaryTableProperty(TableName = "InventoryItemRestockingInformation", Type = typeof(RestockingInformation),
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "BuyingDetails_UID",
            PrimaryKey1 = "RestockingInformation_UID" )]
        public RestockingInformation RestockingInformation { get; set; }
    }

	[DataContract, Serializable]
    public class InventoryItems
    {
        [DataMember(Name = "Items")]
        public List<Item> Items;

        /// <summary>
        /// Carries the link to the next page of items. Count has IsRequired = false, so it stays 0
        /// when the JSON omits it.
        /// </summary>
        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    } 
}
