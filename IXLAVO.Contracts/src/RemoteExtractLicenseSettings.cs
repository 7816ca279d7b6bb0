using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// Stores the settings in the RemoteExtractorLicenseSettings that associates the IR Organisation ID with the License Detail entries for the AccountRight ORganisation
	/// Note that the OrganisationID actually stores the value of the OrganisationID that is stored in the OrganisationDefinitions table.
	/// </summary>
	[Serializable]
	[DataContract]
	public class RemoteExtractLicenseSettings	// note no change tracking for this
	{
		/// <summary>
		/// Identifier of the organisation
		/// </summary>
		[DataMember]
		public string OrganisationID { get; set; }		// this is the internal IR ORGANISATION ID
		/// <summary>
		/// Name of the organisation
		/// </summary>
		[DataMember]
		public string OrganisationName { get; set; }
		/// <summary>
		/// Name of the licensed product
		/// </summary>
		[DataMember]
		public string LicensedProduct { get; set; }
		/// <summary>
		/// Version of the Acounting Right product to identify what features are availiable
		/// </summary>
		[DataMember]
		public string ProductVersion { get; set; }
		/// <summary>
		/// Stores whether this license is to be active or not
		/// </summary>
		[DataMember]
		public bool? Activated { get; set; }
		/// <summary>
		/// Stores the number of users associated with the License
		/// </summary>
		[DataMember]
		public long? NumberUsers { get; set; }
		/// <summary>
		/// Number of Companies associated with the License
		/// </summary>
		[DataMember]
		public long? NumberCompanies { get; set; }
	}
}
