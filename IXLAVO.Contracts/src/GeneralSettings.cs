/*
 * Data contract bundling application-wide settings in one object: registration and activation
 * details, the licensed product and its limits, emailer and SMTP configuration, calendar settings
 * (YearStart, WeekStart, StartDate, EndDate), the default extract time and several directories.
 * Most value-typed members are nullable, so a sender can leave a setting out and a receiver has to
 * check for null before use. Times such as DefaultEmailTime and DefaultExtractTime travel as
 * strings, so their format is set by whoever fills them in.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [DataContract]
    public class GeneralSettings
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

        /// <summary>
        /// Serialized under the name EmailerAdvancedSettings, whereas LicenseSettings uses
        /// EmailerAdvancedConfiguration, so the two contracts do not share this member on the wire.
        /// </summary>
        [DataMember]
        public bool? EmailerAdvancedSettings { get; set; }

        [DataMember]
        public string DefaultEmailTime { get; set; }

        [DataMember]
        public string EmailSourceAddress { get; set; }

        [DataMember]
        public string SMTPServer { get; set; }

        [DataMember]
        public int? SMTPPort { get; set; }

        [DataMember]
        public int? AuthMethod { get; set; }

        [DataMember]
        public string SMTPAuthName { get; set; }

        [DataMember]
        public string SMTPPassword { get; set; }

        [DataMember]
        public int? YearStart { get; set; }

        [DataMember]
        public int? WeekStart { get; set; }

        [DataMember]
        public int? CurrentTemplateID { get; set; }

        [DataMember]
        public DateTime? StartDate { get; set; }

        [DataMember]
        public DateTime? EndDate { get; set; }

        [DataMember]
        public string InstallCountry { get; set; }

        [DataMember]
        public string DefaultExtractTime { get; set; }

        [DataMember]
        public string MDBDataDirectory { get; set; }

        [DataMember]
        public string LogDirectory { get; set; }

        [DataMember]
        public string SyncDir { get; set; }

        [DataMember]
        public string IRDBInstallDirectory { get; set; }
    }
}
