/*
 * Defines the data contracts for personal contact records and for a page of them, following the
 * same layout as the employee contracts with Personal-prefixed table, key and custom names.
 * PersonalList carries one page of Personal items together with the link to the next page. Each
 * Personal's scalar members map to columns of the Personal table. Its addresses, custom lists,
 * custom fields and identifiers are declared as secondary tables linked through Personal_UID.
 * Personal_ID is derived from that UID on each read.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace IXLAVO.JSON_Classes.Contact
{
    /// <summary>
    /// Holds one page of results; the table attribute on Personal names this type as its parent
    /// container.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class PersonalList
    {
        [DataMember(Name = "Items")]
        public List<Personal> Items;

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        /// <summary>
        /// Not required, so a payload without Count still deserializes and leaves it at zero.
        /// </summary>
        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;

    }

    [Serializable]
    [DataContract()]
    [DBTableProperty(TableName = "Personal", APIName = "Contact/Personal", IncludeInExtract = true, PrimaryKey1 = "Personal_UID", ParentContainer = typeof(PersonalList))]
    public class Personal : Contact
    {
        /// <summary>
        /// Filled from the JSON member "UID" and used as the GUID key column that every secondary
        /// table below links to.
        /// </summary>
        [DBFieldProperty(ColumnName = "Personal_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid Personal_UID { get; set; }

        /// <summary>
        /// Read-only and without a DataMember, so JSON never fills it; each read hashes the current
        /// Personal_UID through GUIDToLongIntHash.
        /// </summary>
        [DBFieldProperty(ColumnName = "Personal_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Personal_ID { get => IXLAVO.JSON.GUIDToLongIntHash(Personal_UID); }

        /// <summary>
        /// Kept out of the Personal columns by IncludeColumn = false; each Address instead becomes
        /// a row of its own table keyed by Address_UID, with Personal_UID named as the link column.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.Address), PrimaryKey1 = "Address_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Personal_UID")]
        [DataMember(Name = "Addresses")]
        public List<IXLAVO.JSON_Classes.Common.Address> Addresses { get; set; }

        /// <summary>
        /// The three custom lists share one type and are told apart only by CustomListName,
        /// PersonalList1 to PersonalList3, and their JSON member names.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList), IsCustomList = true, CustomListType = "Personal", CustomListName = "PersonalList1", PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Personal_UID")]
        [DataMember(Name = "CustomList1")]
        public IXLAVO.JSON_Classes.Common.CustomList CustomList1 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList), IsCustomList = true, CustomListType = "Personal", CustomListName = "PersonalList2", PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Personal_UID")]
        [DataMember(Name = "CustomList2")]
        public IXLAVO.JSON_Classes.Common.CustomList CustomList2 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList), IsCustomList = true, CustomListType = "Personal", CustomListName = "PersonalList3", PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Personal_UID")]
        [DataMember(Name = "CustomList3")]
        public IXLAVO.JSON_Classes.Common.CustomList CustomList3 { get; set; }



        /// <summary>
        /// Custom fields mirror the custom lists, distinguished by CustomFieldName PersonalField1
        /// to PersonalField3 and keyed by CustomField_UID.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField), IsCustomField = true, CustomFieldType = "Personal", CustomFieldName = "PersonalField1", PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Personal_UID")]
        [DataMember(Name = "CustomField1")]
        public JSON_Classes.Common.CustomField CustomField1 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField), IsCustomField = true, CustomFieldType = "Personal", CustomFieldName = "PersonalField2", PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Personal_UID")]
        [DataMember(Name = "CustomField2")]
        public JSON_Classes.Common.CustomField CustomField2 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField), IsCustomField = true, CustomFieldType = "Personal", CustomFieldName = "PersonalField3", PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Personal_UID")]
        [DataMember(Name = "CustomField3")]
        public JSON_Classes.Common.CustomField CustomField3 { get; set; }

        /// <summary>
        /// Has no DBFieldProperty, unlike the other secondary members; each Identifiers entry is
        /// keyed by Identifier_UID and linked through Personal_UID.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.Identifiers), PrimaryKey1 = "Identifier_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Personal_UID")]
        [DataMember(Name = "Identifiers")]
        public List<IXLAVO.JSON_Classes.Common.Identifiers> Identifiers { get; set; }
    }
}
