/*
 * Product level of a company file, given as a code and a display name, both strings.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.SystemInfo
{
    [DataContract()]
    [Serializable()]
    public class ProductLevel
    {
        [DataMember(Name = "Code")]
        public string Code { get; set; }
        [DataMember(Name = "Name")]
        public string Name { get; set; }
    }
}
