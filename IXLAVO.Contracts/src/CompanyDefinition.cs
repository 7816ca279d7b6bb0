/*
 * Carries a full company connection definition: identifiers, accounting and payroll sources with
 * credentials, extract and sync settings, grouping, and custom name/value fields. Most members are
 * nullable, so a serialized payload can omit them and they come back null rather than as defaults.
 * The constructor seeds the custom-field list, Clone makes a shallow copy, and GetPropertyValue
 * reads any public property, including those of subclasses, as a string by name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reflection;

namespace IXLAVO
{
    [Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class CompanyDefinition : ICloneable
    {
        /// <summary>
        /// The identifiers are long? here, while Company uses int for comparable ids, so moving
        /// values between the two types needs an explicit narrowing conversion.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public long? ConnectionID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public long? OrganisationID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public long? CompanyID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string OrganisationSerialKey { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public long? CompanyCode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string CompanyName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string CompanyCountry { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string CompanyProduct { get; set; }

        /// <summary>
        /// bool? lets the payload say "not given", whereas Company.AccountingEnabled is a plain
        /// bool that defaults to false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? AccountingEnabled { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string AccountingPath { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string AccountingType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string AccountingUserName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string AccountingPassword { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? PayrollEnabled { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string PayrollPath { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string PayrollUserName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string PayrollPassword { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string ExtractTime { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string ProductVendor { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string ProductVersion { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string DBType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string SchemaType { get; set; }

        /// <summary>
        /// A bool? here, but Company.CloudSync is a string, so the two types do not map onto each
        /// other directly.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? CloudSync { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string ExtractDB { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string ExportType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string AR2012Mode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string AuthMethod { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public Int32? DesktopConnectorPollInterval { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string AccountingIRDBExportTemplate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string PayrollIRDBExportTemplate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string CurrencySymbol { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public DateTime? LastExtractDate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string RepeatExtractSchedulerTime { get; set; }

        /// <summary>
        /// Unlike most members this is a non-nullable bool, so a payload that omits it yields
        /// false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool AuthTokenExist { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? IRAccountingConnectionID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute]
        public int? IRPayrollConnectionID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string CompanyType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? GroupID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? IsInGroup { get; set; }

        /// <summary>
        /// Each entry is a ConnectionValue name/value pair. The list is the one reference type that
        /// Clone shares between copies.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public List<ConnectionValue> CustomListFields { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? AccountingPasswordRequired { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string CollectionID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string TimeZoneID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string CompanyCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string APIKey { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public DateTime? DataStartDate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? FullSyncComplete { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public DateTime? LastFullSyncDate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? SampleCompany { get; set; }

        /// <summary>
        /// Sets the list so new instances start with an empty collection instead of null.
        /// DataContractSerializer does not run constructors, so a deserialized instance whose
        /// payload lacks CustomListFields has it null.
        /// </summary>
        public CompanyDefinition()
        {
            this.CustomListFields = new List<ConnectionValue>();
        }

        /// <summary>
        /// Shallow copy: scalars and strings are independent, but CustomListFields is the same List
        /// instance in both objects, so adding or removing entries on one shows in the other. For
        /// separate lists, build a new list and clone each ConnectionValue.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Uses GetType(), the runtime type, so on a CompanyInformation it also finds that class's
        /// members such as LastExtractStatus. An unknown name or a null value gives "". Non-null
        /// values pass through Convert.ToString, e.g. CompanyCode 1001 gives "1001", and
        /// CustomListFields gives the list's type name rather than its contents.
        /// </summary>
        public string GetPropertyValue(string name)
        {
            if (this.GetType().GetProperty(name) != null)
            {
                return Convert.ToString(this.GetType().GetProperty(name).GetValue(this, null));
            }
            else
            {
                return string.Empty;
            }
        }

    }
}
