using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// Embodies the paramaters that
	/// </summary>
	[DataContract]
	[Serializable]
	public class SyncParameters
	{
		/// <summary>
		/// Gets or sets the login id used to authenticate the web service call
		/// </summary>
		[DataMember]
		public string LoginID { get; set; }
		/// <summary>
		/// Gets or sets the password hash computed using the Password SHA512
		/// </summary>
		[Obsolete]
		public string PasswordHash { get; set; }		// used for WSSoapHeader
		/// <summary>
		/// OrganisationSerialKey 
		/// </summary>
		[DataMember]
		public string OrgSerialKey { get; set; }	// used for WSSoapHeader
		/// <summary>
		/// API Key assocated with the Members web site
		/// </summary>
		[DataMember]
		public string APIKey { get; set; }

		/// <summary>
		/// PasswordHash has no DataMember, so it is never serialised. The explicit nulls here only
		/// restate the defaults, but a parameterless constructor must exist for the header objects
		/// to be built.
		/// </summary>
		public SyncParameters()	// default constructor - needed for generating the WSSoapHeader objects
		{
			APIKey = null;
			LoginID = null;
			OrgSerialKey = null;
			PasswordHash = null;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncParameters"/> class.
        /// </summary>
        /// <param name="login">The login.</param>
        /// <param name="pwHash">The pw hash.</param>
		[Obsolete]
		public SyncParameters (string login, string pwHash)
		{
			// OrgSerialKey and APIKey are left null by this overload.
			LoginID = login;
			PasswordHash = pwHash;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SyncParameters"/> class.
		/// </summary>
		/// <param name="orgSerialKey">The org serial key.</param>
		/// <param name="login">The login.</param>
		/// <param name="apiKey">The API key.</param>
		public SyncParameters(string orgSerialKey, string login, string apiKey) {
			// PasswordHash is left null by this overload.
			OrgSerialKey = orgSerialKey;
			LoginID = login;
			APIKey = apiKey;
		}

	}
}
