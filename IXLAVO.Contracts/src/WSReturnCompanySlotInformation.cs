/*
 * Data contract reply that extends WSReturn with a serialized list of CompanySlotInformation
 * entries carried in Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSReturnCompanySlotInformation : WSReturn
    {
        [DataMember]
        public List<CompanySlotInformation> Value { get; set; }
    }
}
