/*
 * Reference to an account as it is embedded in other records. ID is derived from UID by the same
 * hash that Account uses for Account_ID.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DataContract]

  public class AccountLink
  {
    [DataMember(Name = "UID")]
    public Guid UID { get; set; }

    public decimal ID { get { return JSON.GUIDToLongIntHash(UID); } }

    [DataMember(Name = "Name")]
    public string Name { get; set; }

    [DataMember(Name = "DisplayID")]
    public string DisplayID { get; set; }

    [DataMember(Name = "URI")]
    public string URI { get; set; }
  }
}
