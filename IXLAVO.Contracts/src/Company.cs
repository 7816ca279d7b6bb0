/*
 * Holds one company connection's settings for serialization: identifiers, product details,
 * accounting and payroll paths, and extract settings. Clone copies the record, and
 * GetPropertyValue reads any public property by name as text, so callers can look up fields from a
 * name held in a string.
 */
using System;
using IXLAVO.Contracts;
using System.Runtime.Serialization;
using System.Reflection;

namespace IXLAVO
{
    [System.Runtime.Serialization.DataContract]
    public class Company : ICloneable
    {
        [DataMember]
        public string OrganisationID { get; set; }

        [DataMember]
        public int IROrganisationID { get; set; }

        [DataMember]
        public int ConnectionID { get; set; }

        [DataMember]
        public int IRCompanyID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string Product { get; set; }

        [DataMember]
        public bool AccountingEnabled { get; set; }

        [DataMember]
        public string AccountingPath { get; set; }

        [DataMember]
        public string AccountingType { get; set; }

        [DataMember]
        public string AccountingPassword { get; set; }

        [DataMember]
        public bool PayrollEnabled { get; set; }

        [DataMember]
        public string PayrollPath { get; set; }

        [DataMember]
        public string PayrollPassword { get; set; }

        [DataMember]
        public string ExtractTime { get; set; }

        [DataMember]
        public DateTime? LastExtractDate { get; set; }

        [DataMember]
        public string ProductVendor { get; set; }

        [DataMember]
        public string ProductVersion { get; set; }

        [DataMember]
        public string CloudSync { get; set; }

        [DataMember]
        public string ExtractDB { get; set; }

        [DataMember]
        public string AR2012Mode { get; set; }

        [DataMember]
        public string AuthMethod { get; set; }

        /// <summary>
        /// Shallow copy, but all members are strings, ints, bools or DateTime?, so the copy is
        /// fully independent of the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Looks the name up by reflection on the runtime type; the match is exact and
        /// case-sensitive. A missing property gives "", and a null value also gives "" because
        /// Convert.ToString returns an empty string for null. Other values use current-culture
        /// formatting, e.g. IRCompanyID 42 gives "42" and AccountingEnabled true gives "True".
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
