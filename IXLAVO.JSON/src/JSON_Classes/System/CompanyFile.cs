/*
 * Describes one company file returned in the AccountRightLiveInfo list: its identity, name, path,
 * product version and level, checkout state, URI and country. It carries no DB attributes.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.SystemInfo
{
    [DataContract()]
    [Serializable()]
    public class CompanyFile
    {
        /// <summary>
        /// The JSON key is Id; the property is spelled ID.
        /// </summary>
        [DataMember(Name = "Id")]
        public Guid ID { get; set; }
        [DataMember(Name = "Name")]
        public string Name { get; set; }
        [DataMember(Name = "LibraryPath")]
        public string LibraryPath { get; set; }
        [DataMember(Name = "ProductVersion")]
        public string ProductVersion { get; set; }
        [DataMember(Name = "ProductLevel")]
        public ProductLevel ProductLevel { get; set; }
        /// <summary>
        /// Nullable, so an absent or null CheckedOutDate stays null.
        /// </summary>
        [DataMember(Name = "CheckedOutDate", IsRequired = false)]
        public DateTime? CheckedOutDate { get; set; }
        [DataMember(Name = "CheckedOutBy")]
        public string CheckedOutBy { get; set; }
        [DataMember(Name = "Uri")]
        public string URI { get; set; }
        [DataMember(Name = "Country")]
        public string Country { get; set; }
    }
}
