/*
 * Data contract for a time-billing activity read from the TimeBilling/Activity resource, whose
 * pages are wrapped in Activities. Scalar values map to columns of the Activity table keyed by
 * TimeBilling_UID. The nested ChargeableDetails object is mapped to its own table through a
 * secondary-table attribute.
 */
using System;
using System.Runtime.Serialization;
using IXLAVO.JSON_Classes.Common;

namespace IXLAVO.JSON_Classes.TimeBilling
{
    [DataContract()]
    [Serializable()]
    [DBTableProperty(TableName = "Activity", APIName = "TimeBilling/Activity", IncludeInExtract = true, PrimaryKey1 = "TimeBilling_UID", ParentContainer = typeof(Activities))]
    public class Activity : BaseTable
    {
        /// <summary>
        /// The JSON key is UID; the value becomes the primary key column named in the class
        /// attribute.
        /// </summary>
        [DBFieldProperty(ColumnName = "TimeBilling_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid TimeBilling_UID { get; set; }
        /// <summary>
        /// Has no DataMember, so it is never read from JSON. Each get recomputes it from
        /// TimeBilling_UID, so it changes whenever the UID does.
        /// </summary>
        [DBFieldProperty(ColumnName = "TimeBilling_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal TimeBilling_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(TimeBilling_UID);
            }
        }
        [DBFieldProperty(ColumnName = "DisplayID", ColumnType = "CHAR(30)")]
        [DataMember(Name = "DisplayID")]
        public string DisplayID { get; set; }
        [DBFieldProperty(ColumnName = "Name", ColumnType = "CHAR(30)")]
        [DataMember(Name = "Name")]
        public string Name { get; set; }
        [DBFieldProperty(ColumnName = "Description", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Description")]
        public string Description { get; set; }
        /// <summary>
        /// Stays false when IsActive is absent.
        /// </summary>
        [DBFieldProperty(ColumnName = "IsActive", ColumnType = "BOOLEAN")]
        [DataMember(Name = "IsActive", IsRequired = false)]
        public bool IsActive { get; set; }
        [DBFieldProperty(ColumnName = "Type", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Type")]
        public string Type { get; set; }
        [DBFieldProperty(ColumnName = "UnitOfMeasurement", ColumnType = "CHAR(255)")]
        [DataMember(Name = "UnitOfMeasurement")]
        public string UnitOfMeasurement { get; set; }
        [DBFieldProperty(ColumnName = "Status", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Status")]
        public string Status { get; set; }
        /// <summary>
        /// Carries no DBFieldProperty. The secondary-table attribute keys the ChargeableDetails row
        /// by its ChargeableDetails_UID column, valued from this activity's TimeBilling_UID column.
        /// </summary>
        [DataMember(Name = "ChargeableDetails")]
        [DBSecondaryTableProperty(Type = typeof(ChargeableDetails), TableName = "ChargeableDetails", PrimaryKey1 = "ChargeableDetails_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "TimeBilling_UID")]
        public ChargeableDetails ChargeableDetails { get; set; }
    }
}
