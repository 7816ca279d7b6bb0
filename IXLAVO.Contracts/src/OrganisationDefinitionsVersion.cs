using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// Represents the [OrganisationDefinitionsVersions] table in the SQLite Database
	/// </summary>
	[Serializable]
	[DataContract]
	public class OrganisationDefinitionsVersion
	{
		/// <summary>
		/// Gets or sets the Version ID
		/// </summary>
		[DataMember]
		public int? VersionID { get; set; }
		/// <summary>
		/// Gets or sets the Company
		/// </summary>
		[DataMember]
		public string Company { get; set; }
		/// <summary>
		/// Gets or sets the IROrganisation ID
		/// </summary>
		[DataMember]
		public int? IROrganisationID { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationID
		/// </summary>
		[DataMember]
		public string OrganisationID { get; set; }
		/// <summary>
		/// Gets or sets the RevisionID
		/// </summary>
		[DataMember]
		public int? RevisionID { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationName
		/// </summary>
		[DataMember]
		public string OrganisationName { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationAddress (Address 1)
		/// </summary>
		[DataMember]
		public string OrganisationAddress { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationAddress1
		/// </summary>
		[DataMember]
		public string OrganisationAddress1 { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationAddress2
		/// </summary>
		[DataMember]
		public string OrganisationAddress2 { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationAddress3
		/// </summary>
		[DataMember]
		public string OrganisationAddress3 { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationAddress4
		/// </summary>
		[DataMember]
		public string OrganisationAddress4 { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationCity
		/// </summary>
		[DataMember]
		public string OrganisationCity { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationState
		/// </summary>
		[DataMember]
		public string OrganisationState { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationPostCode
		/// </summary>
		[DataMember]
		public string OrganisationPostCode { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationCountry
		/// </summary>
		[DataMember]
		public string OrganisationCountry { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationContactName
		/// </summary>
		[DataMember]
		public string OrganisationContactName { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationContactFamilyName (last name)
		/// </summary>
		[DataMember]
		public string OrganisationContactFamilyName { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationContactGivenNames (first name)
		/// </summary>
		[DataMember]
		public string OrganisationContactGivenNames { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationContactNumber
		/// </summary>
		[DataMember]
		public string OrganisationContactNumber { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationContactEmailAddress
		/// </summary>
		[DataMember]
		public string OrganisationContactEmailAddress { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationPaymentCurrency
		/// </summary>
		[DataMember]
		public string OrganisationPaymentCurrency { get; set; }
		/// <summary>
		/// Gets or sets the SubscriptionPlan
		/// </summary>
		[DataMember]
		public int? SubscriptionPlan { get; set; }
		/// <summary>
		/// Gets or sets the BillingFrequency
		/// </summary>
		[DataMember]
		public int? BillingFrequency { get; set; }
		/// <summary>
		/// Gets or sets the PromotionCode
		/// </summary>
		[DataMember]
		public string PromotionCode { get; set; }
		/// <summary>
		/// Gets or sets the OnboardingTime
		/// </summary>
		[DataMember]
		public DateTime? OnboardingTime { get; set; }
		/// <summary>
		/// Gets or sets the mode (insert,update,delete)
		/// </summary>
		[DataMember]
		public string Mode { get; set; }
		/// <summary>
		/// Gets or sets the action (insert,update,delete)
		/// </summary>
		[DataMember]
		public string Action { get; set; }
	}
}
