/*
 * Data contract carrying license and activation details, product limits, emailer flags and default
 * email and extract times. Its members repeat ones in GeneralSettings, except
 * EmailerAdvancedConfiguration, which GeneralSettings names EmailerAdvancedSettings. Mapping
 * between the two types therefore has to handle that one name by hand.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [DataContract]
    public class LicenseSettings
    {
        [DataMember]
        public string RegisteredTo { get; set; }

        [DataMember]
        public string SerialKey { get; set; }

        [DataMember]
        public string LicenseKey { get; set; }

        [DataMember]
        public bool? Activated { get; set; }

        [DataMember]
        public string ActivationCode { get; set; }

        [DataMember]
        public string ActivationMethod { get; set; }

        [DataMember]
        public string OfflineActivationState { get; set; }

        [DataMember]
        public string LicensedProduct { get; set; }

        [DataMember]
        public string ProductVersion { get; set; }

        [DataMember]
        public int? NumberUsers { get; set; }

        [DataMember]
        public int? NumberCompanies { get; set; }

        [DataMember]
        public bool? EmailerEnabled { get; set; }

        [DataMember]
        public bool? EmailerAdvancedConfiguration { get; set; }

        [DataMember]
        public string DefaultEmailTime { get; set; }

        [DataMember]
        public string DefaultExtractTime { get; set; }

    }
}
