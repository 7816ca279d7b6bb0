/*
 * Holds an organisation's calendar settings: year start month, week start day, year offset and
 * date range, all nullable. Clone copies every member, and since each one is a value type the copy
 * is independent.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class IROrganisationInfo
    {
        [DataMember]
        public Int32? YearStartMonth { get; set; }

        [DataMember]
        public Int32? WeekStartDay { get; set; }

        [DataMember]
        public Boolean? YearOffSet { get; set; }

        [DataMember]
        public DateTime? StartDate { get; set; }

        [DataMember]
        public DateTime? EndDate { get; set; }

        public Object Clone()
	    {
		    return this.MemberwiseClone();
	    }
    }
}
