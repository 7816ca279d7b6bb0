/*
 * Data contract for a license key with optional limits; LifeSpan and the organisation, company and
 * user counts are nullable, so any of them may be absent.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [DataContract]
    public class IRLicense
    {
        [DataMember]
        public string LicenseKey { get; set; }
        [DataMember]
        public int? LifeSpan { get; set; }
        [DataMember]
        public int? NumberOrganisations { get; set; }
        [DataMember]
        public int? NumberCompanies { get; set; }
        [DataMember]
        public int? NumberUsers { get; set; }
    }
}
