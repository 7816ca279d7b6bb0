/*
 * Attribute placed on a property to describe the database column it maps to: the column name, the
 * SQL type text, and whether the column is included.
 */
using System;

namespace IXLAVO
{
    /// <summary>
    /// AllowMultiple is false, so a property carries at most one of these.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property,
                      AllowMultiple = false)]

    public class DBFieldPropertyAttribute : Attribute
    {
        public enum ColumnNameMethodType : int
        {
            ParentTableID,
            Value
        }

        public ColumnNameMethodType ColumnNameType { get; set; }
        public string ParentColumnName { get; set; }
        public string ColumnName { get; set; }
        public string ColumnType { get; set; }
        public string ChildColumnName { get; set; }
        public bool IncludeColumn { get; set; }

        /// <summary>
        /// Columns are included unless a property sets IncludeColumn to false.
        /// </summary>
        public DBFieldPropertyAttribute() : base()
        {
            ColumnNameType = ColumnNameMethodType.Value;
            ParentColumnName = string.Empty;
            ColumnName = string.Empty;
            ColumnType = string.Empty;
            ChildColumnName = string.Empty;
            IncludeColumn = true;
        }
    }
}
