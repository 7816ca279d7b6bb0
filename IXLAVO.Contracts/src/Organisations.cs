/*
 * Data contract for an organisation summary: numeric ID, name and type, ten OrgCustom slots, an
 * expiry date, and date and calendar settings. Unlike in IROrganisationInfo, YearStartMonth,
 * WeekStartDay and YearOffset are strings here, so values need converting when they are moved
 * between the two types.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class Organisations : ICloneable
    {
        [DataMember]
        public Int32? OrganisationID { get; set; }

        [DataMember]
        public String OrganisationName { get; set; }

        [DataMember]
        public Int32? OrganisationType { get; set; }

        [DataMember]
        public String OrgCustom1 { get; set; }

        [DataMember]
        public String OrgCustom2 { get; set; }

        [DataMember]
        public String OrgCustom3 { get; set; }

        [DataMember]
        public String OrgCustom4 { get; set; }

        [DataMember]
        public String OrgCustom5 { get; set; }

        [DataMember]
        public String OrgCustom6 { get; set; }

        [DataMember]
        public String OrgCustom7 { get; set; }

        [DataMember]
        public String OrgCustom8 { get; set; }

        [DataMember]
        public String OrgCustom9 { get; set; }

        [DataMember]
        public String OrgCustom10 { get; set; }

        [DataMember]
        public DateTime? ExpiryDate { get; set; }

        [DataMember]
        public String UseSystemSettings { get; set; }

        [DataMember]
        public DateTime? StartDate { get; set; }

        [DataMember]
        public DateTime? EndDate { get; set; }

        [DataMember]
        public string YearStartMonth { get; set; }

        [DataMember]
        public string WeekStartDay { get; set; }

        [DataMember]
        public string DateRange { get; set; }

        [DataMember]
        public string YearOffset { get; set; }

        [DataMember]
        public string CurrencySymbol { get; set; }

        /// <summary>
        /// MemberwiseClone gives an independent copy, because every member is a string or a
        /// nullable value type and strings cannot be changed in place.
        /// </summary>
        public object Clone()
	    {
		    return this.MemberwiseClone();
	    }
    }
}
