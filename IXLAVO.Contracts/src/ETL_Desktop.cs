/*
 * Carries one desktop operation record, with its timing, outcome and addresses, through data
 * contract serialization; every value is nullable, so a field that was never set stays
 * distinguishable from a default.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class ETL_Desktop
    {
        [DataMember]
        public int? OperationID { get; set; }
        [DataMember]
        public int? OrganisationID { get; set; }
        [DataMember]
        public int? CompanyID { get; set; }
        [DataMember]
        public DateTime? DateAdded { get; set; }
        [DataMember]
        public string SourceIPAddress { get; set; }
        [DataMember]
        public string LoginID { get; set; }
        [DataMember]
        public string OperationType { get; set; }
        [DataMember]
        public DateTime? JobCollectedDate { get; set; }
        [DataMember]
        public string DesktopIPAddress { get; set; }
        [DataMember]
        public DateTime? DateStarted { get; set; }
        [DataMember]
        public DateTime? DateCompleted { get; set; }
        [DataMember]
        public bool? OperationSuccessful { get; set; }
        [DataMember]
        public string OperationMessage { get; set; }
        [DataMember]
        public bool? Email { get; set; }
        [DataMember]
        public int? GroupSyncID { get; set; }
        /// <summary>
        /// Lacking DataMember, this flag is skipped by the data contract serializer and arrives
        /// null after deserialization.
        /// </summary>
        public bool? EmailOnError { get; set; }

        /// <summary>
        /// A shallow copy is enough here: every field is a nullable value or an immutable string,
        /// so the clone shares no mutable state with the original.
        /// </summary>
        public ETL_Desktop Clone()
        {
            return MemberwiseClone() as ETL_Desktop;
        }
    }
}
