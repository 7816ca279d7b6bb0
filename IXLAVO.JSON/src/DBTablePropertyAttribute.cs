/*
 * Attribute on a class that names the database table and API resource the class maps to. It also
 * gives up to three key columns and says whether the table is extracted and whether it is dropped
 * afterwards.
 */
using System;
using System.Data.Odbc;
using System.Runtime.CompilerServices;

namespace IXLAVO
{
    [System.AttributeUsage(System.AttributeTargets.Class,
                          AllowMultiple = false)]

    public class DBTablePropertyAttribute : Attribute
    {
        public string APIName { get; set; }
        public string TableName { get; set; }
        public bool IncludeInExtract { get; set; }
        public string PrimaryKey1 { get; set; }
        public string PrimaryKey2 { get; set; }
        public string PrimaryKey3 { get; set; }
        /// <summary>
        /// Type whose JSON wraps this class: Activity names the paged Activities type, while
        /// Company names itself.
        /// </summary>
        public Type ParentContainer { get; set; }

        public bool DropAfterExtract { get; set; }

        /// <summary>
        /// Classes must opt in with IncludeInExtract = true.
        /// </summary>
        public DBTablePropertyAttribute() : base()
        {
            APIName = string.Empty;
            TableName = string.Empty;
            IncludeInExtract = false;
            PrimaryKey1 = string.Empty;
            PrimaryKey2 = string.Empty;
            PrimaryKey3 = string.Empty;
            ParentContainer = null;
            DropAfterExtract = false;
        }
    }
}
