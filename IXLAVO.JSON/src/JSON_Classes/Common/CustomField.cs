/*
 * Maps one custom field, a Label and Value pair from JSON, to a row of the CustomField table.
 * CustomField_ID is recomputed from CustomField_UID on every read.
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
    [DBTableProperty(TableName = "CustomField", IncludeInExtract = true)]
    public class CustomField
    {
        // these two are just inserted into here from teh parent object.
        [DBFieldProperty(ColumnName = "CustomFieldType", ColumnType = "CHAR(30)")]
        public string CustomFieldType { get; set; }

        [DBFieldProperty(ColumnName = "CustomFieldName", ColumnType = "CHAR(30)")]
        public string CustomFieldName { get; set; }


        /// <summary>
        /// This has no DataMember, so the UID is never read from JSON and must be set by the code
        /// that stores the field. CustomField_ID follows whatever value it is given.
        /// </summary>
        [DBFieldProperty(ColumnName = "CustomField_UID", ColumnType = "GUID")]
        public Guid CustomField_UID { get; set; }

        [DBFieldProperty(ColumnName = "CustomField_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal CustomField_ID => JSON.GUIDToLongIntHash(CustomField_UID);

        /// <summary>
        /// Label and Value are the only members JSON fills here; the other four properties come
        /// from outside deserialization.
        /// </summary>
        [DataMember(Name = "Label")]
        [DBFieldProperty(ColumnName = "Label", ColumnType = "CHAR(30)")]
        public string Label { get; set; }
        
        [DataMember(Name = "Value")]
        [DBFieldProperty(ColumnName = "Value", ColumnType = "CHAR(30)")]
        public string Value { get; set; }

    }
}
