/*
 * Maps one identifier, a Label and Value pair read from JSON, to a row of the Identifier table.
 * Despite the plural class name, each instance is one row.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;

namespace IXLAVO.JSON_Classes.Common
{
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "Identifier", IncludeInExtract = true)]
    public class Identifiers
    {
        [DBFieldProperty(ColumnName = "Identifier_UID", ColumnType = "GUID")]
        public Guid Identifier_UID { get; set; }

        /// <summary>
        /// This is derived from Identifier_UID on every read. Neither it nor the UID is a
        /// DataMember, so JSON supplies neither of them.
        /// </summary>
        [DBFieldProperty(ColumnName = "Identifier_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Identifier_ID => JSON.GUIDToLongIntHash(Identifier_UID);

        [DataMember(Name = "Label")]
        [DBFieldProperty(ColumnName = "Label", ColumnType = "CHAR(255)")]
        public string Label { get; set; }

        [DataMember(Name = "Value")]
        [DBFieldProperty(ColumnName = "Value", ColumnType = "CHAR(255)")]
        public string Value { get; set; }
    }
}
