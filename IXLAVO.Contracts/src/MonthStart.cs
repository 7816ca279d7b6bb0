/*
 * A MonthStart pairs a MonthID with a display Name; StartMonths closes BaseResults over MonthStart
 * and adds nothing.
 */
using IXLAVO.Contracts;
using System.Runtime.Serialization;

namespace IXLAVO
{
    public class StartMonths : BaseResults<MonthStart>
    {
        
    }
    [DataContract]
    public class MonthStart
    {
        [DataMember]
        public int MonthID { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
