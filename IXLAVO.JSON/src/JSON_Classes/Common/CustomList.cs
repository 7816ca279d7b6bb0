/*
 * Maps one custom list entry, a Label and Value pair from JSON, to a row of the CustomList table.
 * The type column, the name column and the UID are all supplied outside deserialization.
 */
using System;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;

namespace IXLAVO.JSON_Classes.Common
{
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "CustomList", IncludeInExtract = true)]
    public class CustomList
    {
        // these two are just inserted into here from teh parent object.
        [DBFieldProperty(ColumnName = "CustomListType", ColumnType = "CHAR(30)")]
        public string CustomListType { get; set; }

        [DBFieldProperty(ColumnName = "CustomListName", ColumnType = "CHAR(30)")]
        public string CustomListName { get; set; }

        /// <summary>
        /// Without a DataMember this UID stays at its default until it is assigned. CustomList_ID
        /// is the JSON.GUIDToLongIntHash of it and is recomputed on each read.
        /// </summary>
        [DBFieldProperty(ColumnName = "CustomList_UID", ColumnType = "GUID")]
        public Guid CustomList_UID { get; set; }

        [DBFieldProperty(ColumnName = "CustomList_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal CustomList_ID => JSON.GUIDToLongIntHash(CustomList_UID);

        [DBFieldProperty(ColumnName = "Label", ColumnType = "CHAR(30)")]
        [DataMember(Name = "Label")]
        public string Label { get; set; }

        [DBFieldProperty(ColumnName = "Value", ColumnType = "CHAR(30)")]
        [DataMember(Name = "Value")]
        public string Value { get; set; }
    }
}
