/*
 * Describes the extraction collections that can be offered for a product, vendor, version and
 * country, and wraps them in the shared BaseResults container. The classes hold only serializable
 * values and have no logic beyond a display label.
 */
using IXLAVO.Contracts;
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class Collections : BaseResults<Collection>
    {

    }

    [Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class Collection
    {
        [System.Runtime.Serialization.DataMember]
        public string CollectionID { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Description { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Vendor { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Product { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Version { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string CountryCode { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Locale { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string ConnListType { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string ExportType { get; set; }

        /// <summary>
        /// Nullable, so a payload without a count deserializes to null rather than 0, and callers
        /// must tell the two apart.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int? ExtractTablesCount { get; set; }

        /// <summary>
        /// Returns Description as the label, e.g. for a list control; it is null when Description
        /// is unset.
        /// </summary>
        public override string ToString()
        {
            return this.Description;
        }
    }
}
