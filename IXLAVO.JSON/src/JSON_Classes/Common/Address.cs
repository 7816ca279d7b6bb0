/*
 * Maps a JSON address object to a row of the Address table. Each property carries a DataMember
 * name for deserialization and a DBFieldProperty giving its column name and SQL type. Address_UID
 * has no DataMember, so JSON never fills it and it must be assigned after deserialization.
 * Address_ID is the table's primary key and is recomputed from that UID through
 * JSON.GUIDToLongIntHash on every read.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;

namespace IXLAVO.JSON_Classes.Common
{
    /// <summary>
    /// Keyed on Address_ID, the hash of Address_UID.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "Address", IncludeInExtract = true, PrimaryKey1 = "Address_ID")]
    public class Address
    {
        [DBFieldProperty(ColumnName = "Address_UID", ColumnType = "GUID")]
        public Guid Address_UID { get; set; }

        /// <summary>
        /// This property is read-only and has no backing field, so it always follows the current
        /// Address_UID, and changing the UID after the key has been taken changes the key as well.
        /// It is not a DataMember, so it is never written to or read from JSON.
        /// </summary>
        [DBFieldProperty(ColumnName = "Address_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Address_ID => JSON.GUIDToLongIntHash(Address_UID);
        
        /// <summary>
        /// IsRequired = false lets the JSON omit Location. The int then keeps its default of 0,
        /// which cannot be told apart from an explicit 0.
        /// </summary>
        [DBFieldProperty(ColumnName = "Location", ColumnType = "INTEGER")]
        [DataMember(Name = "Location", IsRequired = false)]
        public int Location { get; set; }

        [DBFieldProperty(ColumnName = "Street", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Street")]
        public string Street { get; set; }

        [DBFieldProperty(ColumnName = "City", ColumnType = "CHAR(255)")]
        [DataMember(Name = "City")]
        public string City { get; set; }

        [DBFieldProperty(ColumnName = "State", ColumnType = "CHAR(255)")]
        [DataMember(Name = "State")]
        public string State { get; set; }

        /// <summary>
        /// CHAR(10) is the narrowest text column in this class, so a postcode longer than ten
        /// characters will not fit the declared width.
        /// </summary>
        [DBFieldProperty(ColumnName = "PostCode", ColumnType = "CHAR(10)")]
        [DataMember(Name = "PostCode")]
        public string PostCode { get; set; }

        [DBFieldProperty(ColumnName = "Country", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Country")]
        public string Country { get; set; }

        [DBFieldProperty(ColumnName = "Phone1", ColumnType = "CHAR(21)")]
        [DataMember(Name = "Phone1")]
        public string Phone1 { get; set; }

        [DBFieldProperty(ColumnName = "Phone2", ColumnType = "CHAR(21)")]
        [DataMember(Name = "Phone2")]
        public string Phone2 { get; set; }

        [DBFieldProperty(ColumnName = "Phone3", ColumnType = "CHAR(21)")]
        [DataMember(Name = "Phone3")]
        public string Phone3 { get; set; }

        [DBFieldProperty(ColumnName = "Fax", ColumnType = "CHAR(21)")]
        [DataMember(Name = "Fax")]
        public string Fax { get; set; }

        [DBFieldProperty(ColumnName = "Email", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Email")]
        public string Email { get; set; }

        [DBFieldProperty(ColumnName = "Website", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Website")]
        public string Website { get; set; }

        [DBFieldProperty(ColumnName = "ContactName", ColumnType = "CHAR(25)")]
        [DataMember(Name = "ContactName")]
        public string ContactName { get; set; }

        [DBFieldProperty(ColumnName = "Salutation", ColumnType = "CHAR(15)")]
        [DataMember(Name = "Salutation")]
        public string Salutation { get; set; }

    }
}
