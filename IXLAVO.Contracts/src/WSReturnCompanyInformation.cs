/*
 * Data contract reply that extends WSReturn with a serialized list of CompanyInformation entries
 * in Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnCompanyInformation : WSReturn
    {
        [DataMember]
        public List<CompanyInformation> Value { get; set; }
    }
}
