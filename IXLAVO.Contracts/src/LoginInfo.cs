/*
 * Data contract reporting the outcome of a login check: a status ID, the organisation, and
 * nullable flags for whether login is allowed, admin rights, an expired subscription and which
 * credential was wrong.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class LoginInfo
    {
        [DataMember]
        public Int32? LoginStatusID { get; set; }

        [DataMember]
        public String OrganisationID { get; set; }

        [DataMember]
        public Boolean? CanLogin { get; set; }

        [DataMember]
        public Boolean? IsAdminUser { get; set; }

        [DataMember]
        public Boolean? IsSysAdminUser { get; set; }

        [DataMember]
        public Boolean? ExpiredSubscription { get; set; }

        [DataMember]
        public Boolean? InvalidUserName { get; set; }

        [DataMember]
        public Boolean? InvalidPassword { get; set; }

        /// <summary>
        /// A shallow copy is enough here, because every member is a string or a nullable value type
        /// and changing the copy leaves the original untouched.
        /// </summary>
        public object Clone()
	    {
		    return this.MemberwiseClone();
	    }
    }
}
