/*
 * Abstract base that carries a URI and a RowVersion from JSON, both kept as strings.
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
    public abstract class BaseTable
    {
        /// <summary>
        /// IncludeColumn = false keeps URI out of the table columns, even though JSON still fills
        /// it.
        /// </summary>
        [DBFieldProperty(ColumnName = "URI", ColumnType = "CHAR(255)", IncludeColumn = false)]
        [DataMember(Name = "URI")]
		public string URI { get; set; }

		[DBFieldProperty(ColumnName = "RowVersion", ColumnType = "DOUBLE")]
        [DataMember(Name = "RowVersion")]
		public string RowVersion { get; set; }
    }
}
