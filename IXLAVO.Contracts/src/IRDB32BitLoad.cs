/*
 * Lists the database types that are set to load in 32-bit mode.
 */
using System;
using System.Collections.Generic;

namespace IXLAVO
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class IRDB32BitLoad
    {
        /// <summary>
        /// A public field rather than a property, serialized under the name "Force32Bit"; it is
        /// null unless set.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Force32Bit")]
        public List<string> DBTypes;

    }
}
