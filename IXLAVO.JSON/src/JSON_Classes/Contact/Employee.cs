/*
 * Defines the data contracts for employee contact records and for a page of them, mapping each
 * member to a JSON name and to an extract table and column. A page of Employee items arrives in
 * Employees. Each Employee's scalar members become columns of the Employee table. Its addresses,
 * three custom lists, three custom fields and identifiers are declared as secondary tables linked
 * through Employee_UID. Employee_ID is computed from Employee_UID each time it is read, so the UID
 * must be set before the ID means anything.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace IXLAVO.JSON_Classes.Contact
{
    /// <summary>
    /// Holds one page of results; the table attribute on Employee names this type as its parent
    /// container.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class Employees
    {
        [DataMember(Name = "Items")]
        public List<Employee> Items;

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        /// <summary>
        /// IsRequired = false lets a payload without Count deserialize, in which case Count stays
        /// at zero.
        /// </summary>
        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;

    }

    [Serializable]
    [DataContract()]
    [DBTableProperty(TableName = "Employee", APIName = "Contact/Employee", IncludeInExtract = true, PrimaryKey1 = "Employee_UID", ParentContainer = typeof(Employees))]
    public class Employee : Contact
    {
        /// <summary>
        /// Filled from the JSON member "UID" and stored as the GUID key column; the derived ID and
        /// every secondary table link reference this value.
        /// </summary>
        [DBFieldProperty(ColumnName = "Employee_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid Employee_UID { get; set; }

        /// <summary>
        /// Read-only and without a DataMember, so it is never read from or written to JSON; each
        /// read recomputes it through GUIDToLongIntHash from the current Employee_UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "Employee_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Employee_ID { get => IXLAVO.JSON.GUIDToLongIntHash(Employee_UID); }

        /// <summary>
        /// IncludeColumn = false keeps the list out of the Employee columns; the secondary table
        /// attribute instead places each Address in its own table keyed by Address_UID, with
        /// Employee_UID named as the column that supplies the link value.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.Address), PrimaryKey1 = "Address_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Employee_UID")]
        [DataMember(Name = "Addresses")]
        public List<IXLAVO.JSON_Classes.Common.Address> Addresses { get; set; }

        /// <summary>
        /// The three custom lists share the CustomList type and differ only by CustomListName,
        /// EmployeeList1 to EmployeeList3, and by JSON member name.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList), IsCustomList =true, CustomListType = "Employee", CustomListName = "EmployeeList1", PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Employee_UID" )]
        [DataMember(Name = "CustomList1")] 
        public IXLAVO.JSON_Classes.Common.CustomList CustomList1 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList), IsCustomList = true, CustomListType = "Employee", CustomListName = "EmployeeList2", PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Employee_UID")]
        [DataMember(Name = "CustomList2")]
        public IXLAVO.JSON_Classes.Common.CustomList CustomList2 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomList), IsCustomList = true, CustomListType = "Employee", CustomListName = "EmployeeList3", PrimaryKey1 = "CustomList_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Employee_UID")]
        [DataMember(Name = "CustomList3")]
        public IXLAVO.JSON_Classes.Common.CustomList CustomList3 { get; set; }



        /// <summary>
        /// Custom fields follow the same scheme as the custom lists, told apart by CustomFieldName
        /// EmployeeField1 to EmployeeField3.
        /// </summary>
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField), IsCustomField = true, CustomFieldType = "Employee", CustomFieldName = "EmployeeField1", PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Employee_UID")]
        [DataMember(Name = "CustomField1")]
        public JSON_Classes.Common.CustomField CustomField1 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField), IsCustomField = true, CustomFieldType = "Employee", CustomFieldName = "EmployeeField2", PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Employee_UID")]
        [DataMember(Name = "CustomField2")]
        public JSON_Classes.Common.CustomField CustomField2 { get; set; }
        [DBFieldProperty(IncludeColumn = false)]
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.CustomField), IsCustomField = true, CustomFieldType = "Employee", CustomFieldName = "EmployeeField3", PrimaryKey1 = "CustomField_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Employee_UID")]
        [DataMember(Name = "CustomField3")]
        public JSON_Classes.Common.CustomField CustomField3 { get; set; }

        /// <summary>
        /// Unlike the other secondary members it carries no DBFieldProperty; each Identifiers entry
        /// is keyed by Identifier_UID and linked through Employee_UID.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(IXLAVO.JSON_Classes.Common.Identifiers), PrimaryKey1 = "Identifier_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Employee_UID")]
        [DataMember(Name = "Identifiers")]
        public List<IXLAVO.JSON_Classes.Common.Identifiers> Identifiers { get; set; }
    }


    /// <summary>
    /// Declares no members of its own, so its serialized shape is that of ContactLink.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class EmployeeLink : ContactLink
    {
    }
}
