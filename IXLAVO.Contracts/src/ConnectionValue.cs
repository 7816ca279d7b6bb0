/*
 * Holds one named custom value tied to a connection, such as the entries in
 * CompanyDefinition.CustomListFields.
 */
using System.Runtime.Serialization;
using System;

namespace IXLAVO
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class ConnectionValue : ICloneable
    {
        [DataMemberAttribute]
        public int? ConnectionValueID { get; set; }

        [DataMemberAttribute]
        public int? ConnectionID { get; set; }

        [DataMemberAttribute]
        public string Name { get; set; }

        [DataMemberAttribute]
        public string Value { get; set; }


        /// <summary>
        /// Shallow copy, but int? and string members make it fully independent.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
