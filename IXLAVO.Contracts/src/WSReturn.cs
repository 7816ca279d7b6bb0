using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// Returns the default signal for Web Service calls and the number of result rows (if applicable). Status indicates success of call, and failure implies detailed message
	/// </summary>
	[Serializable]
	[DataContract]
	public class WSReturn
    {
		/// <summary>
		/// Gets or sets a value indicating whether the call was a success (true == success)
		/// </summary>
        [DataMember]
        public bool Status { get; set; }		// true = success, false = failure
        /// <summary>
        /// Gets or sets any relevant message that result from calling the web service. Typically provides detailed error message if Status is false.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        [DataMember]
        public string Message { get; set; }   // Additional details
	}

	/// <summary>
	/// Extends the WSReturn class to return Subscription data lists
	/// </summary>
	[Serializable]
	[DataContract]
	public class WSReturnSubscriptions : WSReturn
	{
		/// <summary>
		/// Gets or sets the subscriptions that are returned
		/// </summary>
		[DataMember]
		public List<Subscription> Value { get; set; }
	}

    /// <summary>
    /// Extends the WSReturn class to return countries
    /// </summary>
    [Serializable]
    [DataContract]
    public class WSReturnCountries : WSReturn
    {
        /// <summary>
        /// Gets or sets the countries that are returned
        /// </summary>
        [DataMember]
        public List<CountryDefinition> Value { get; set; }
    }

    /// <summary>
    /// Extends the WSReturn class to return a country
    /// </summary>
    [Serializable]
    [DataContract]
    public class WSReturnCountry : WSReturn
    {
        /// <summary>
        /// Gets or sets the country that is returned
        /// </summary>
        [DataMember]
        public CountryDefinition Value { get; set; }
    }

    /// <summary>
    /// Extends the WSReturn class to return state lists
    /// </summary>
    [Serializable]
    [DataContract]
	public class WSReturnStates : WSReturn
	{
		/// <summary>
		/// Gets or sets the states returned
		/// </summary>
		[DataMember]
		public List<StateDefinition> Value { get; set; }
	}

    /// <summary>
    /// Extends the WSReturn class to return a single entry for a state
    /// </summary>
    [Serializable]
    [DataContract]
    public class WSReturnState : WSReturn
    {
        /// <summary>
        /// Gets or sets the state being returned
        /// </summary>
        [DataMember]
        public StateDefinition Value { get; set; }
    }

    /// <summary>
    /// Extends the WSReturn class to return a single string
    /// </summary>
    [Serializable]
    [DataContract]
    public class WSReturnString : WSReturn
    {
        /// <summary>
        /// Gets or sets the string value
        /// </summary>
        [DataMember]
        public string Value { get; set; }
    }

    /// <summary>
    /// Extends the WSReturn class to return a boolean value
    /// </summary>
    [Serializable]
    [DataContract]
    public class WSReturnBoolean : WSReturn
    {
        /// <summary>
        /// Gets or sets the boolean value
        /// </summary>
        [DataMember]
        public bool Value { get; set; }
    }

    /// <summary>
    /// Extends the WSReturn class to return collections
    /// </summary>
	[Serializable]
	[DataContract]
	public class WSReturnCollections : WSReturn
	{
		/// <summary>
		/// Gets or sets the collections
		/// </summary>
		/// <value>
		/// The Collections
		/// </value>
		[DataMember]
		public List<Collection> Value { get; set; }
	}

    /// <summary>
    /// Extends the WSReturn class to return account right live company infos
    /// </summary>
    [Serializable]
    [DataContract]
    public class WSReturnAccountRightLiveInfo : WSReturn
    {
        /// <summary>
        /// Gets or sets the account right live infos
        /// </summary>
        /// <value>
        /// The Account right live info
        /// </value>
        [DataMember]
        public List<AccountRightLiveInfo> Value { get; set; }
    }

	/// <summary>
	/// Extends the WSReturn class to return organisation definitions
	/// </summary>
	[Serializable]
	[DataContract]
	public class WSReturnOrganisationDefinitions : WSReturn
	{
		/// <summary>
		/// Gets or sets the organisations
		/// </summary>
		/// <value>
		/// The organisations
		/// </value>
		[DataMember]
		public List<OrganisationDefinition> Value { get; set; }
	}

    /// <summary>
    /// Extends the WSReturn class to return organisation definitions
    /// </summary>
    [Serializable]
    [DataContract]
    public class WSReturnOrganisationDefinition : WSReturn
    {
        /// <summary>
        /// Gets or sets the organisations
        /// </summary>
        /// <value>
        /// The organisations
        /// </value>
        [DataMember]
        public OrganisationDefinition Value { get; set; }
    }

    /// <summary>
    /// Extends the WSReturn class to return company definitions
    /// </summary>
    [Serializable]
    [DataContract]
	public class WSReturnCompanyDefinition : WSReturn
    {
        /// <summary>
        /// Gets or sets the company
        /// </summary>
        /// <value>
        /// The Companies
        /// </value>
        [DataMember]
        public CompanyDefinition Value { get; set; }
    }

	/// <summary>
    /// Extends the WSReturn class to return company definitions
    /// </summary>
    [Serializable]
    [DataContract]
    public class WSReturnCompanyDefinitions : WSReturn
    {
        /// <summary>
        /// Gets or sets the companies
        /// </summary>
        /// <value>
        /// The Companies
        /// </value>
        [DataMember]
        public List<CompanyDefinition> Value { get; set; }
    }

    /// <summary>
    /// Extends the WSReturn class to return int32 values
    /// </summary>
    [Serializable]
    [DataContract]
    public class WSReturnInt32 : WSReturn
    {
        /// <summary>
        /// Gets or sets the int32 value
        /// </summary>
        /// <value>
        /// The Value
        /// </value>
        [DataMember]
        public int? Value { get; set; }
    }

    /// <summary>
    /// Extends the WSReturn class to return date times
    /// </summary>
    [Serializable]
    [DataContract]
    public class WSReturnDateTime : WSReturn
    {
        /// <summary>
        /// Gets or sets the return date time value
        /// </summary>
        /// <value>
        /// The Value as a nullable DateTime
        /// </value>
        [DataMember]
        public DateTime? Value { get; set; }
    }

    /// <summary>
    /// Extends the WSReturn class to return a list of Users the WSUser. 
    /// </summary>
    [Serializable]
    [DataContract]
    public class WSReturnUsers : WSReturn
    {
        /// <summary>
        /// Users the value
        /// </summary>
        [DataMember]
        public List<User> Value { get; set; }
    }
}
