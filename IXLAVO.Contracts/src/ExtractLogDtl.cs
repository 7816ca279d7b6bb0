/*
 * Data contract for one detail row of an extract log, tying an EndPointName to its ExtractID with
 * start and end times and an integer TimeTaken.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [DataContract]
    public class ExtractLogDtl
    {
        [DataMember]
        public int DetailID { get; set; }

        [DataMember]
        public int ExtractID { get; set; }

        [DataMember]
        public string EndPointName { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public DateTime EndTime { get; set; }

        [DataMember]
        public int TimeTaken { get; set; }
    }
}
