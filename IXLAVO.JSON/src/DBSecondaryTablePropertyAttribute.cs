/*
 * Attribute that marks a property whose value belongs in a separate table. It names that table,
 * the value's CLR type and up to three key columns, plus optional custom field and custom list
 * details.
 */
using System;

namespace IXLAVO
{
    [System.AttributeUsage(System.AttributeTargets.Property,
                      AllowMultiple = true)]
    //AllowMultiple = true so we can have multiple DBTableProperty attributes
    //on the same CLR [base JSON Class] property
    public class DBSecondaryTablePropertyAttribute : Attribute
    {
        /// <summary>
        /// Tells how a key's Value string is read. In Activity, the Column setting pairs key
        /// ChargeableDetails_UID with the owner's TimeBilling_UID column.
        /// </summary>
        public enum PrimaryKeyValueType : int
        {
            Table,
            Column,
            Value
        }

        /// <summary>
        /// CLR type of the property's value, such as typeof(ChargeableDetails); null when not set.
        /// </summary>
        public Type Type { get; set; }
        public string TableName { get; set; }
        /// <summary>
        /// Each key is described by a column name, a value type and a value string; an empty key
        /// name is the default.
        /// </summary>
        public string PrimaryKey1 { get; set; }
        public PrimaryKeyValueType PrimaryKey1Type { get; set; }
        public string PrimaryKey1Value { get; set; }
        public string PrimaryKey2 { get; set; }
        public PrimaryKeyValueType PrimaryKey2Type { get; set; }
        public string PrimaryKey2Value { get; set; }
        public string PrimaryKey3 { get; set; }
        public PrimaryKeyValueType PrimaryKey3Type { get; set; }
        public string PrimaryKey3Value { get; set; }
        public bool IsCustomField { get; set; }
        public bool IsCustomList { get; set; }
        public string CustomListType { get; set; }
        public string CustomFieldType { get; set; }
        public string CustomListName { get; set; }
        public string CustomFieldName { get; set; }

        /// <summary>
        /// Every key type defaults to Value and every string defaults to empty. IsCustomField and
        /// IsCustomList are not set here, so they start false.
        /// </summary>
        public DBSecondaryTablePropertyAttribute() : base()
        {
            Type = null;
            TableName = string.Empty;
            PrimaryKey1 = string.Empty;
            PrimaryKey1Type = PrimaryKeyValueType.Value;
            PrimaryKey1Value = string.Empty;
            PrimaryKey2 = string.Empty;
            PrimaryKey2Type = PrimaryKeyValueType.Value;
            PrimaryKey2Value = string.Empty;
            PrimaryKey3 = string.Empty;
            PrimaryKey3Type = PrimaryKeyValueType.Value;
            PrimaryKey3Value = string.Empty;
            CustomListType = string.Empty;
            CustomFieldType = string.Empty;
            CustomListName = string.Empty;
            CustomFieldName = string.Empty;
        }
    }
}
