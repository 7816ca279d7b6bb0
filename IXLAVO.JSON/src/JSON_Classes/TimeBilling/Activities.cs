/*
 * One page of activities from the API, with the next page link and a count that is 0 when absent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.TimeBilling
{
    [DataContract()]
    [Serializable()]
    public class Activities
    {
        [DataMember(Name = "Items")]
        public List<Activity> Items;
        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;
        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }


}
