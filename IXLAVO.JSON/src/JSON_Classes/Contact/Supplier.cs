/*
 * Defines a supplier contact and the paged container it arrives in from JSON. Supplier extends
 * Contact, takes its UID from the JSON member "UID" and derives Supplier_ID from it. Its nested
 * objects are buying and payment details, addresses, three custom lists, three custom fields and
 * identifiers. Each is declared as a secondary table keyed from the Supplier_UID column rather
 * than as a column of the Supplier row. The table attribute names Suppliers as the parent
 * container and "Contact/Supplier" as the API name.
 */
using IXLAVO.JSON_Classes.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Contact
{
    [Serializable]
    [DataContract]
    public class Suppliers
    {
        /// <summary>
        /// A page of suppliers: Items, a NextPageLink string, and a Count that stays 0 when it is
        /// absent from the JSON.
        /// </summary>
        [DataMember(Name = "Items")] public List<Supplier> Items;
        [DataMember(Name = "NextPageLink")] public string NextPageLink;
        [DataMember(Name = "Count", IsRequired = false)] public int Count;
    }

    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "Supplier", APIName = "Contact/Supplier", IncludeInExtract = true, PrimaryKey1 = "Supplier_UID", ParentContainer = typeof(Suppliers))]
    public class Supplier : Contact
    {
        /// <summary>
        /// Unlike the Common classes, this UID is a DataMember, so deserialization fills it. Every
        /// secondary table keyed on Supplier_UID therefore takes its key value from what the JSON
        /// supplied.
        /// </summary>
        [DBFieldProperty(ColumnName = "Supplier_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")] public Guid Supplier_UID { get; set; }

        [DBFieldProperty(ColumnName = "Supplier_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Supplier_ID => JSON.GUIDToLongIntHash(Supplier_UID);

        [DBSecondaryTableProperty(Type = typeof(SupplierBuyingDetails), PrimaryKey1 = "BuyingDetails_UID",
            PrimaryKey2Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "Supplier_UID")]
        [DataMember(Name = "BuyingDetails")] public SupplierBuyingDetails BuyingDetails { get; set; }

        [DBSecondaryTableProperty(Type = typeof(PaymentDetails), PrimaryKey1 = "PaymentDetails_UID",
            PrimaryKey2Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "Supplier_UID")]
        [DataMember(Name = "PaymentDetails")] public PaymentDetails PaymentDetails { get; set; }

        /// <summary>
        /// IncludeColumn = false keeps the list out of the Supplier row's columns. The
        /// secondary-table attribute declares each Address as a row of its own, keyed by this
        /// supplier's Supplier_UID.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(Common.Address), PrimaryKey1 = "Address_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "Supplier_UID")]
        [DataMember(Name = "Addresses")] public List<Common.Address> Addresses { get; set; }

        /// <summary>
        /// The three CustomList slots share Type, CustomListType "Supplier" and keying. They differ
        /// only in CustomListName and JSON member, so CustomListName is the one attribute value
        /// that tells their rows apart. These two attribute names match the CustomListType and
        /// CustomListName columns that CustomList leaves to its parent.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList),
            IsCustomList = true, CustomListType = "Supplier", CustomListName = "SupplierList1",
            PrimaryKey1 = "CustomList_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "Supplier_UID")]
        [DataMember(Name = "CustomList1")] public IXLAVO.JSON_Classes.Common.CustomList CustomList1 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList),
            IsCustomList = true, CustomListType = "Supplier", CustomListName = "SupplierList2",
            PrimaryKey1 = "CustomList_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "Supplier_UID")]
        [DataMember(Name = "CustomList2")] public IXLAVO.JSON_Classes.Common.CustomList CustomList2 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList),
            IsCustomList = true, CustomListType = "Supplier", CustomListName = "SupplierList3",
            PrimaryKey1 = "CustomList_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "Supplier_UID")]
        [DataMember(Name = "CustomList3")] public IXLAVO.JSON_Classes.Common.CustomList CustomList3 { get; set; }

        /// <summary>
        /// The custom fields follow the same pattern as the lists. CustomFieldType "Supplier" is
        /// shared, and CustomFieldName SupplierField1 to SupplierField3 is the value that sets each
        /// slot apart.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField),
            IsCustomField = true, CustomFieldType = "Supplier", CustomFieldName = "SupplierField1",
            PrimaryKey1 = "CustomField_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "Supplier_UID")]
        [DataMember(Name = "CustomField1")] public IXLAVO.JSON_Classes.Common.CustomField CustomField1 { get; set; }

        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField),
            IsCustomField = true, CustomFieldType = "Supplier", CustomFieldName = "SupplierField2",
            PrimaryKey1 = "CustomField_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "Supplier_UID")]
        [DataMember(Name = "CustomField2")] public IXLAVO.JSON_Classes.Common.CustomField CustomField2 { get; set; }

        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField),
            IsCustomField = true, CustomFieldType = "Supplier", CustomFieldName = "SupplierField3",
            PrimaryKey1 = "CustomField_UID",
            PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
            PrimaryKey1Value = "Supplier_UID")]
        [DataMember(Name = "CustomField3")] public IXLAVO.JSON_Classes.Common.CustomField CustomField3 { get; set; }

        /// <summary>
        /// Each Identifiers entry in the list is declared as its own Identifier row, keyed from
        /// Supplier_UID.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.Identifiers), PrimaryKey1 = "Identifier_UID",
             PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column,
             PrimaryKey1Value = "Supplier_UID")]
        [DataMember(Name = "Identifiers")] public List<Identifiers> Identifiers { get; set; }
    }

    /// <summary>
    /// An empty subclass of ContactLink that gives supplier references their own type.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SupplierLink : ContactLink { }
}
