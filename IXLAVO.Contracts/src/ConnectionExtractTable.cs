/*
 * Describes one table to extract for a given schema type and country, with optional custom SQL and
 * a minimum version.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class ConnectionExtractTable
    {

        [System.Runtime.Serialization.DataMember]
        public int? ExtractionID { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string SchemaType { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string CountryCode { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Table { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string SpecialSQL { get; set; }

        /// <summary>
        /// Kept as a string; no version parsing or comparison is done in this type.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string MinVersion { get; set; }
    }
}
