using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    /// <summary>
    /// Data contract used when resetting passwords for user. This unifies the two parameters into a single object which is returned to the receipient using WCF
    /// </summary>
    [Serializable]
    [DataContract]
    public class ResetPasswordWrapper
    {
        /// <summary>
        /// Contains the email address of the user
        /// </summary>
        [DataMember]
        public string EmailAddress { get; set; }
        /// <summary>
        /// Holds the user name 
        /// </summary>
        [DataMember]
        public string UserName { get; set; }
        /// <summary>
        /// Holds the re set password url
        /// </summary>
        [DataMember]
        public string ResetPasswordURL { get; set; }

    }
}
