/*
 * Declares, through attributes only, how a customer read as JSON under the API name
 * Contact/Customer is laid out as a Customer table keyed on Customer_UID, with the remaining
 * members inherited from Contact. The JSON "UID" fills Customer_UID, and Customer_ID is computed
 * from it rather than read. Custom lists, custom fields, selling and payment details, addresses
 * and identifiers are each described by a DBSecondaryTableProperty whose PrimaryKey1Value names
 * the Customer_UID column, which ties every child row back to its customer.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace IXLAVO.JSON_Classes.Contact
{
    /// <summary>
    /// ParentContainer names Customers as the page type that holds these items. The PrimaryKey1
    /// name "Customer_UID" is also the ColumnName below and the PrimaryKey1Value of every child
    /// attribute, so all of them must change together.
    /// </summary>
    [Serializable]
    [DataContract()]
    [DBTableProperty(TableName = "Customer", APIName = "Contact/Customer", IncludeInExtract = true, PrimaryKey1 = "Customer_UID", ParentContainer = typeof(Customers))]
    public class Customer : Contact
    {
        /// <summary>
        /// Filled from the JSON member "UID". Every secondary-table attribute in this class takes
        /// its key value from this column, and Customer_ID is derived from it.
        /// </summary>
        [DBFieldProperty(ColumnName = "Customer_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid Customer_UID { get; set; }

        /// <summary>
        /// Has no setter and no DataMember, so it is never read from or written to JSON. Each get
        /// calls JSON.GUIDToLongIntHash on the current Customer_UID, so the value follows any
        /// change to the UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "Customer_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Customer_ID { get => IXLAVO.JSON.GUIDToLongIntHash(Customer_UID); }

        /// <summary>
        /// The three custom lists differ only in their JSON name and CustomListName (CustomerList1
        /// to CustomerList3). IncludeColumn = false keeps the object out of the Customer row. The
        /// secondary attribute keys it on CustomList_UID, with the key value taken from
        /// Customer_UID.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList), IsCustomList = true, CustomListType = "Customer", CustomListName = "CustomerList1", PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Customer_UID")]
        [DataMember(Name = "CustomList1")]
        public IXLAVO.JSON_Classes.Common.CustomList CustomList1 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList), IsCustomList = true, CustomListType = "Customer", CustomListName = "CustomerList2", PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Customer_UID")]
        [DataMember(Name = "CustomList2")]
        public IXLAVO.JSON_Classes.Common.CustomList CustomList2 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList), IsCustomList = true, CustomListType = "Customer", CustomListName = "CustomerList3", PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Customer_UID")]
        [DataMember(Name = "CustomList3")]
        public IXLAVO.JSON_Classes.Common.CustomList CustomList3 { get; set; }


        /// <summary>
        /// The three custom fields follow the same pattern as the lists: CustomFieldName runs from
        /// CustomerField1 to CustomerField3, and each is keyed on CustomField_UID, with the key
        /// value taken from Customer_UID.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField), IsCustomField = true, CustomFieldType = "Customer", CustomFieldName = "CustomerField1", PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Customer_UID")]
        [DataMember(Name = "CustomField1")]
        public JSON_Classes.Common.CustomField CustomField1 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField), IsCustomField = true, CustomFieldType = "Customer", CustomFieldName = "CustomerField2", PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Customer_UID")]
        [DataMember(Name = "CustomField2")]
        public JSON_Classes.Common.CustomField CustomField2 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField), IsCustomField = true, CustomFieldType = "Customer", CustomFieldName = "CustomerField3", PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Customer_UID")]
        [DataMember(Name = "CustomField3")]
        public JSON_Classes.Common.CustomField CustomField3 { get; set; }

        /// <summary>
        /// A single child object keyed on SellingDetails_UID, with the key value taken from
        /// Customer_UID. Unlike the custom lists it carries no DBFieldProperty.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(SellingDetails), PrimaryKey1 = "SellingDetails_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Customer_UID")]
        [DataMember(Name = "SellingDetails")]
        public SellingDetails SellingDetails { get; set; }

        /// <summary>
        /// A single child object keyed on PaymentDetails_UID, with the key value taken from the
        /// Customer_UID column.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(PaymentDetails), PrimaryKey1 = "PaymentDetails_UID", PrimaryKey2Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Customer_UID")]
        [DataMember(Name = "PaymentDetails")]
        public PaymentDetails PaymentDetails { get; set; }

        /// <summary>
        /// Because this is a list, one customer can yield several Address rows. If the JSON has no
        /// Addresses member, this stays null rather than becoming an empty list.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.Address), PrimaryKey1 = "Address_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Customer_UID")]
        [DataMember(Name = "Addresses")]
        public List<IXLAVO.JSON_Classes.Common.Address> Addresses { get; set; }

        /// <summary>
        /// Like Addresses, this is a list of child rows, keyed on Identifier_UID with the key value
        /// taken from Customer_UID, but it has no DBFieldProperty.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.Identifiers), PrimaryKey1 = "Identifier_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Customer_UID")]
        [DataMember(Name = "Identifiers")]
        public List<IXLAVO.JSON_Classes.Common.Identifiers> Identifiers { get; set; }
    }

    /// <summary>
    /// Has no members of its own; everything comes from ContactLink, which gives customer
    /// references a distinct type.
    /// </summary>
    public class CustomerLink : ContactLink
    {
    }
}
