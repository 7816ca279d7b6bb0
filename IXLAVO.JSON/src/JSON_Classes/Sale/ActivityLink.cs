/*
 * JSON reference to an activity, giving its UID, name, display ID and URI.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Sale
{
    [DataContract()]
    [Serializable()]
    public class ActivityLink
    {
        [DataMember(Name = "UID")]
        public Guid UID { get; set; }
        /// <summary>
        /// Has no DataMember, so it is not read from JSON; each get recomputes it from UID.
        /// </summary>
        public decimal ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(UID);
            }
        }
        [DataMember(Name = "Name")]
        public string Name { get; set; }
        [DataMember(Name = "DisplayID")]
        public string DisplayID { get; set; }
        [DataMember(Name = "URI")]
        public string URI { get; set; }

    }
}
