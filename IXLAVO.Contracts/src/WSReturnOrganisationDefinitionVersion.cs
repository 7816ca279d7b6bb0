/*
 * Data contract reply that extends WSReturn with one OrganisationDefinitionsVersion carried in
 * Value.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnOrganisationDefinitionVersion : WSReturn
    {
        [DataMember]
        public OrganisationDefinitionsVersion Value { get; set; }
    }
}
