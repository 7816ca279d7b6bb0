/*
 * Data contract carrying the settings for one extract request. It holds the organisation and
 * company, the ExtractID, a StartTime held as a string, whether the extract runs once or repeats,
 * whether to email, and the caller's login and source IP.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [DataContract]
    public class ExtractParameters
    {
        public enum ExtractType
        {
            Once = 0,
            /// <summary>
            /// Repeat takes the implicit value 1.
            /// </summary>
            Repeat
        }

        [DataMember]
        public string OrganisationID { get; set; }

        [DataMember]
        public int Company { get; set; }

        [DataMember]
        public int ExtractID { get; set; }

        [DataMember]
        public string StartTime { get; set; }

        [DataMember]
        public ExtractType Type { get; set; }

        [DataMember]
        public bool Email { get; set; }

        [DataMember]
        public string LoginID { get; set; }

        [DataMember]
        public string SourceIPAddress { get; set; }
    }
}
