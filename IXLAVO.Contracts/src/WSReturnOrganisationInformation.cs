/*
 * Data contract reply that extends WSReturn with a serialized list of OrganisationInformation
 * entries carried in Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnOrganisationInformation : WSReturn
    {
        [DataMember]
        public List<OrganisationInformation> Value { get; set; }
    }
}
