/*
 * Describes an ODBC data source name, its driver and its bitness, and formats it for display.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContract]
    public class DSNInfo
    {
        [System.Runtime.Serialization.DataMember]
        public string DSNName { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Driver { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool Is32BitDSN { get; set; }

        public override string ToString()
        {
            // Labels by bitness, e.g. "Sales" with Is32BitDSN true gives "Sales (32-bit)"; any
            // false value is labelled 64-bit.
            return Is32BitDSN ? $"{this.DSNName} (32-bit)" : $"{this.DSNName} (64-bit)";
        }
    }
}
