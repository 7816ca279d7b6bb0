/*
 * Data contract for a user login entry, linking a UserID to an IRUserID with login credentials,
 * the last login time and reset and inactive flags; every value-typed member is nullable.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class IRUsers
    {
        [DataMember]
        public Int32? UserID { get; set; }
        
        [DataMember]
        public Int32? IRUserID  { get; set; }
        
        [DataMember]
        public string LoginID  { get; set; }
        
        [DataMember]
        public string LoginPassword  { get; set; }
        
        [DataMember]
        public DateTime? LastLogin  { get; set; }
        
        [DataMember]
        public Boolean? PasswordReset  { get; set; }
        
        [DataMember]
        public Boolean? UserInactive  { get; set; }
    }
}
