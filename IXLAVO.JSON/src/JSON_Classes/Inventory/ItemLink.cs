/*
 * Reference to an inventory item as it is embedded in other records. ID is derived from UID by the
 * same hash that Item uses for Item_ID.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Inventory
{
  [Serializable]
  [DataContract]

  public class ItemLink
  {
    [DBFieldProperty(ColumnName = "UID", ColumnType = "GUID")]
    [DataMember(Name = "UID")]
    public Guid UID { get; set; }

    [DBFieldProperty(ColumnName = "ID", ColumnType = "DECIMAL(28,0)")]
    public decimal ID { get { return JSON.GUIDToLongIntHash(UID); } }

    [DBFieldProperty(ColumnName = "Number", ColumnType = "CHAR(15)")]
    [DataMember(Name = "Number")]
    public string Number { get; set; }


    [DBFieldProperty(ColumnName = "Name", ColumnType = "CHAR(25)")]
    [DataMember(Name = "Name")]
    public string Name { get; set; }

    /// <summary>
    /// Marked IncludeColumn = false, so unlike the other members the URI gets no column.
    /// </summary>
    [DBFieldProperty(ColumnName = "URI", ColumnType = "CHAR(255)", IncludeColumn =false)]
    [DataMember(Name = "URI")]
    public string URI { get; set; }

  }
}
