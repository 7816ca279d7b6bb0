/*
 * Holds the set of directory paths for data, logs, sync and install locations, under an optional
 * log id.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [System.Runtime.Serialization.DataContractAttribute]
    [System.Serializable]
    public class ETL_LogDirectory
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public int? LogID { get; set; }

        /// <summary>
        /// Paths are plain strings; this type neither checks nor normalises them.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public string MDBDataDirectory { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string LogDirectory { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string SyncDirectory { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string IRDBInstallDirectory { get; set; }
    }
}
