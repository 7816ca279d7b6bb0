/*
 * Data contract for an import request: the organisation, an integer company code, and whether to
 * email when the import completes.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [DataContract]
    public class ImportParameters
    {
        [DataMember]
        public string OrganisationID { get; set; }

        [DataMember]
        public int CompanyCode { get; set; }

        [DataMember]
        public bool EmailWhenComplete { get; set; }
    }
}
