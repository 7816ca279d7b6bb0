/*
 * Records one import run for a company: start and completion times, email and success flags, and
 * the related desktop job.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class ETL_Import
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public int? ImportID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? OrganisationID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? CompanyID { get; set; }

        /// <summary>
        /// Nullable times let an import still in progress have a start but a null ImportComplete.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public System.DateTime? ImportStart { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public System.DateTime? ImportComplete { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? Email { get; set; }

        /// <summary>
        /// Null here differs from false: the outcome may not be set yet.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? ImportSuccessful { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? DesktopOperationID { get; set; }
        /// <summary>
        /// Nested as a data member, so the ETL_Desktop object is serialized inside this record.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public ETL_Desktop JobInfo { get; set; }
    }
}
