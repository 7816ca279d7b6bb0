/*
 * Serializable data contract that reports a status code, a reason and a description, each under
 * its own wire name.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class WSSuccess
    {
        #region PROPERTIES

        /// <summary>
        /// Each wire name comes from Name, so renaming a property leaves the contract unchanged;
        /// the code may be null.
        /// </summary>
        [DataMember(Name = "p_statusCode")]
        public Int32? SuccessCode
        {
            get;
            set;
        }

        [DataMember(Name = "p_reason")]
        public string Reason
        {
            get;
            set;
        }

        [DataMember(Name = "p_description")]
        public string Description
        {
            get;
            set;
        }

        #endregion
    }
}
