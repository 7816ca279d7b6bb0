/*
 * Carries the details for an error notification: the method name, client-side key/value
 * information and the message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class ErrorEmailParameters
    {
        [System.Runtime.Serialization.DataMember]
        public string Method { get; set; }

        /// <summary>
        /// Key/value pairs, so each key appears at most once; it is null unless set.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Dictionary<string, string> ClientErrorInformation { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string ErrorMessage { get; set; }
    }
}
