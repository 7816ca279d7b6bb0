using System.Runtime.Serialization;
using IXLAVO.Contracts;

namespace IXLAVO
{
	#region State Data Structures (for database table caching)
	/// <summary>
	/// Represents the description of a single StateDefintiion
	/// </summary>
    [DataContract]
    public class StateDefinition
    {
		/// <summary>
		/// Gets or sets the country code associated with this state definition
		/// </summary>
        [DataMember]
        public string CountryCode { get; set; }
		/// <summary>
		/// Gets or sets the state code associated with this state definition
		/// </summary>
        [DataMember]
        public string StateCode { get; set; }
		/// <summary>
		/// Gets or sets the state name associated with this state definition
		/// </summary>
		[DataMember]
        public string StateName { get; set; }
    }

	/// <summary>
	/// Represents all the state definitions in a single object
	/// </summary>
    public class StateDefinitions : BaseResults<StateDefinition>
    {
	    // constructor
	    /// <summary>
	    /// Initializes a new instance of the <see cref="StateDefinitions"/> class.
	    /// </summary>
	    public StateDefinitions() {}
    }
    #endregion
}
