using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// Represents internal User Password information
	/// </summary>
	[Serializable]
	[DataContract]
	public class ResetPassword
	{
		/// <summary>
		/// Gets or sets the login id
		/// </summary>
		[DataMember]
		public string LoginID { get; set; }
		/// <summary>
		/// Gets or sets the IR User ID
		/// </summary>
		[DataMember]
		public int? IRUserID { get; set; }
		/// <summary>
		/// Gets or sets the password hash (or rather the guid that is used to map to the web user password)
		/// </summary>
		[DataMember]
		public string PasswordHash { get; set; }
		/// <summary>
		/// Gets or sets the expiry date
		/// </summary>
		[DataMember]
		public DateTime Expires { get; set; }
	}
}
