/*
 * Holds a company's extract and report schedule together with the state and outcome of the latest
 * extract run.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class ETL_Schedule
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public int? ScheduleID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? OrganisationID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? CompanyID { get; set; }

        /// <summary>
        /// TimeZone is an int? here, while CompanyDefinition keeps a string TimeZoneID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public int? TimeZone { get; set; }

        /// <summary>
        /// Non-nullable, so an omitted value deserializes as false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool EmailerEnabled { get; set; }

        /// <summary>
        /// Times are kept as strings, and this type does not check their format.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public string ReportSchedulerTime { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string ExtractSchedulerTime { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string Persistent { get; set; }

        /// <summary>
        /// Start and complete times are each nullable, so a run that has started but not finished
        /// can carry only Extract_Start.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public System.DateTime? Extract_Start { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public System.DateTime? Extract_Complete { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? Extract_PID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? Email { get; set; }

        /// <summary>
        /// Three states: true, false, or null when no result is recorded.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? Extract_Successful { get; set; }
    }
}
