/*
 * Data contract reporting an extract's state: first-run, scheduled and in-progress flags, a
 * ScheduleID and PID that may be null, and the estimated remaining time and last extract time
 * carried as strings.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [DataContract]
    public class ExtractStatus
    {
        [DataMember]
        public bool IsFirstExtract { get; set; }

        [DataMember]
        public bool ExtractScheduled { get; set; }

        [DataMember]
        public bool ExtractInProgress { get; set; }

        [DataMember]
        public int? ScheduleID { get; set; }

        [DataMember]
        public int? PID { get; set; }

        [DataMember]
        public string EstimatedRemainingExtractTime { get; set; }

        [DataMember]
        public string LastExtractTime { get; set; }
    }
}
