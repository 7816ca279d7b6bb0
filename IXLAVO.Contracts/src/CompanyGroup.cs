/*
 * Names a group of companies within an organisation, with room for up to three member company ids.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class CompanyGroup
    {
        [DataMemberAttribute]
        public long? GroupID { get; set; }

        [DataMemberAttribute]
        public int? OrganisationID { get; set; }

        [DataMemberAttribute]
        public string GroupName { get; set; }
        
        /// <summary>
        /// Three fixed, nullable slots; a group with fewer members leaves the unused slots null.
        /// </summary>
        [DataMemberAttribute]
        public int? Company1_ID { get; set; }
        
        [DataMemberAttribute]
        public int? Company2_ID { get; set; }
        
        [DataMemberAttribute]
        public int? Company3_ID { get; set; }
    }
}
