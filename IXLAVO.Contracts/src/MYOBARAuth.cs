/*
 * Data contract pairing a RedirectInfo object with an OAuthString so that both are serialized
 * together as one message.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [DataContract]
    public class MYOBARAuth
    {
        [DataMember]
        public Redirect RedirectInfo { get; set; }

        [DataMember]
        public string OAuthString { get; set; }
    }
}
