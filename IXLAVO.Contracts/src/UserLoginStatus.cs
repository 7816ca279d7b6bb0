using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// Represents a login history record - who logged in when etc
	/// </summary>
	[Serializable]
	[DataContract]
	public class UserLoginStatus
	{
		/// <summary>
		/// Gets or sets the user login history unique ID (primary key)
		/// </summary>
		/// <value>
		/// The user login status unique identifier.
		/// </value>
		[DataMember]
		public int? UserLoginStatusID { get; set; }

		/// <summary>
		/// Gets or sets the user ID of the login (foreign key)
		/// </summary>
		[DataMember]
		public int? IRUserID { get; set; }

		/// <summary>
		/// Gets or sets the login date of the login event
		/// </summary>
		[DataMember]
		public DateTime? LoginDate { get; set; }

		/// <summary>
		/// Gets or sets the login ip address used to connect to the server
		/// </summary>
		[DataMember]
		public string LoginIPAddress { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the login event was successful
		/// </summary>
		[DataMember]
		public bool? Successful { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the login was performed as the admin
		/// </summary>
		[DataMember]
		public bool AdminLogin { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the user logged off (otherwise login timed out into login)
		/// </summary>
		[DataMember]
		public bool? LoggedOut { get; set; }

		/// <summary>
		/// Gets or sets the date the logged off (midnight otherwise timed out/not recorded)
		/// </summary>
		[DataMember]
		public DateTime? LogoutDate { get; set; }
	}
}
