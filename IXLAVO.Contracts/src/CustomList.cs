/*
 * Identifies a custom list by type, optional number and name.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    [System.Runtime.Serialization.DataContract]
    public class CustomList
    {
        [DataMemberAttribute]
        public string CustomListType { get; set; }

        [DataMemberAttribute]
        public int? CustomListNumber {get; set;}

        [DataMemberAttribute]
        public string CustomListName { get; set; }
    }
}
