/*
 * Carries one company-file listing between serializer and caller, with wire names that do not
 * always match the property names. ToString builds a display label from CompanyName and
 * CompanyFile.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContract]
    public class AccountRightLiveInfo
    {
        /// <summary>
        /// The data contract maps wire names onto differently named properties: "Id" fills ID,
        /// "Name" fills CompanyName and "Uri" fills URI.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Id")]
        public string ID { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Name")]
        public string CompanyName { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "LibraryPath")]
        public string LibraryPath { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "ProductVersion")]
        public string ProductVersion { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "ProductLevel")]
        public ProductLevel ProductLevel { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Uri")]
        public string URI { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Country")]
        public string Country { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "CheckedOutDate")]
        public System.DateTime? CheckedOutDate { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "CheckedOutBy")]
        public string CheckedOutBy { get; set; }
        /// <summary>
        /// No DataMember attribute, so DataContractSerializer neither writes nor reads this value;
        /// it stays empty after deserialization until code sets it.
        /// </summary>
        public string CompanyFile { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool IsAccountingPasswordRequired { get; set; }

        /// <summary>
        /// Appends the file in brackets only when CompanyFile is non-empty, e.g. "Acme" with
        /// "acme.myox" gives "Acme (acme.myox)", and with no file gives "Acme". Returns null when
        /// CompanyName is null and CompanyFile is empty.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(CompanyFile))
            {
                return $"{CompanyName} ({CompanyFile})";
            }

            return CompanyName;
        }
    }
}
