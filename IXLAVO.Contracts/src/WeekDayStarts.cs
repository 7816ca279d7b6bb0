using System;
using System.Runtime.Serialization;
using IXLAVO.Contracts;

namespace IXLAVO
{
	#region WeekDay Start Data Structures (for database table caching)
	/// <summary>
	/// Represents a WeekDayStart - the day of the week when the week starts
	/// </summary>
    [Serializable]
    [DataContract]
    public class WeekDayStart
    {
		/// <summary>
		/// Gets or sets the week day ID
		/// </summary>
        [DataMember]
        public int WeekDayID { get; set; }
		/// <summary>
		/// Gets or sets the name of the week day e.g. "Sunday"
		/// </summary>
		[DataMember]
		public string Name { get; set; }
    }

	/// <summary>
	/// Container class that is used to cache all the WeekDayStarts
	/// </summary>
    public class WeekDayStarts : BaseResults<WeekDayStart>
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="WeekDayStarts"/> class.
		/// </summary>
		public WeekDayStarts() {}
    }
	#endregion
}
