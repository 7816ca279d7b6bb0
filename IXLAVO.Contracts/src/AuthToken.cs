/*
 * Defines an authentication token keyed by organisation and company, plus a results wrapper for
 * the URLs returned by an authorisation step.
 */
using System;

namespace IXLAVO
{
    [System.Runtime.Serialization.DataContract]
    public class AuthToken : ICloneable
    {
        [System.Runtime.Serialization.DataMember]
        public string OrganisationID { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int CompanyID { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Token { get; set; }

        /// <summary>
        /// MemberwiseClone gives a shallow copy, and every member here is a string or an int, so
        /// changing the copy leaves the original unchanged.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Adds no members; all behaviour comes from BaseResults closed over AuthURL.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class AuthURLS : IXLAVO.Contracts.BaseResults<AuthURL>
    {

    }

    [System.Runtime.Serialization.DataContract]
    public class AuthURL
    {
        [System.Runtime.Serialization.DataMember]
        public string MYOBURL { get; set; }
    }
}
