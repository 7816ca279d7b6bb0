using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// Structure used to transmit the password and user id to the WCF endpoint
	/// </summary>
	[Serializable]
	[DataContract]
	public class UserPassword
	{
		/// <summary>
		/// Gets or sets the IR Organisation User ID - the API is ebneficial and can perform lookups based on alternative credentials
		/// </summary>
		[DataMember]
		public int? IRUserID { get; set; }
		/// <summary>
		/// Gets or sets the LoginID
		/// </summary>
		[DataMember]
		public string LoginID { get; set; }
		/// <summary>
		/// Gets or sets the PasswordHash
		/// </summary>
		[DataMember]
		public string PasswordHash { get; set; }
	}
}
