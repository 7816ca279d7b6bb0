using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// This class simply transmits the information back to the WPF-exe or WP8-application.
	/// </summary>
	[DataContract]
	public class Redirect
	{
		/// <summary>
		/// Identifies the login userid
		/// </summary>
		[DataMember]
		public string LoginID { get; set; }
		/// <summary>
		/// Identifies if this is an authorised organisation
		/// </summary>
		[DataMember]
		public int OrganisationID { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationSerialKey
		/// </summary>
		[DataMember]
		public string OrganisationSerialKey { get; set; }
		/// <summary>
		/// Countery code for the organisation
		/// </summary>
		[DataMember]
		public string OrganisationCountry { get; set; }
		/// <summary>
		/// Indicates if this is a direct login (1) or the IR-team's super-user login (-1)
		/// </summary>
		[DataMember]
		public int CompanyCode { get; set; }
		/// <summary>
		/// Method of login - "OAuth2" or "basic"
		/// </summary>
		[DataMember]
		public string Method { get; set; }
		/// <summary>
		/// Phase of login - "Login" or "Finalise"
		/// </summary>
		[DataMember]
		public int Phase { get; set; }
		/// <summary>
		/// State value expiry date
		/// </summary>
		[DataMember]
		public DateTime StateExpiryDate { get; set; }
	}
}
