/*
 * Reply extending WSReturn with a version string and a Mandatory flag, without its siblings' class
 * attributes.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    public class WSReturnVersionInfo : WSReturn
    {
        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public Boolean Mandatory { get; set; }
    }
}
