/*
 * Data contract for one user record: login name and password, display details, access level, sales
 * group, IP settings, mapping and login counters, ten Custom string slots and the owning
 * OrganisationID. Unlike IRUsers, its value-typed members are not nullable. An absent value
 * therefore deserializes to zero or DateTime.MinValue rather than null.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class IRUser
    {
        [DataMember]
        public Int32 ID { get; set; }

        [DataMember]
        public String LoginName { get; set; }

        [DataMember]
        public String LoginPassword { get; set; }

        [DataMember]
        public String FullName { get; set; }

        [DataMember]
        public String SalesInitials { get; set; }

        [DataMember]
        public Int32 AccessLevel { get; set; }

        [DataMember]
        public String SalesGroup { get; set; }

        [DataMember]
        public String IPMask { get; set; }

        [DataMember]
        public Int32 IPNSB { get; set; }

        [DataMember]
        public Int32 MappingID { get; set; }

        [DataMember]
        public Int32 LoginCount { get; set; }

        [DataMember]
        public String AllMappings { get; set; }

        [DataMember]
        public DateTime LastPasswordUpdate { get; set; }

        /// <summary>
        /// IsGroup is a string, not a bool, so callers compare its text rather than test a flag.
        /// </summary>
        [DataMember]
        public String IsGroup { get; set; }

        [DataMember]
        public Int32 DocAccess { get; set; }

        [DataMember]
        public DateTime CountFavouritesDate { get; set; }

        [DataMember]
        public String Custom1 { get; set; }

        [DataMember]
        public String Custom2 { get; set; }

        [DataMember]
        public String Custom3 { get; set; }

        [DataMember]
        public String Custom4 { get; set; }

        [DataMember]
        public String Custom5 { get; set; }

        [DataMember]
        public String Custom6 { get; set; }

        [DataMember]
        public String Custom7 { get; set; }

        [DataMember]
        public String Custom8 { get; set; }

        [DataMember]
        public String Custom9 { get; set; }

        [DataMember]
        public String Custom10 { get; set; }

        /// <summary>
        /// OrganisationID is an Int32 here, while OrganisationDefinition holds its OrganisationID
        /// as a String.
        /// </summary>
        [DataMember]
        public Int32 OrganisationID { get; set; }

        [DataMember]
        public Int32 CannotSaveFavourites { get; set; }
    }
}
