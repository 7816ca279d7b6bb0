/*
 * Data contract describing one organisation in full: identity, address and contact, time zone,
 * subscription and billing, product and license limits, payment service identifiers, and a nested
 * IROrganisationInfo with calendar settings. The constructor creates the nested
 * SubscriptionDetails and IROrganisationInfo objects, so a newly built instance does not start
 * with them null. Deserialization bypasses constructors, though, so a received record can carry
 * null in either. Clone and GetPropertyValue let callers copy a record and read any public
 * property by its name as text.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [Serializable]
    [DataContract]
    public class OrganisationDefinition : ICloneable
    {
        /// <summary>
        /// IROrganisationID is a public field, not a property, so it is still a DataMember, but
        /// GetPropertyValue cannot find it and returns null for its name.
        /// </summary>
        [DataMember]
        public Int32? IROrganisationID;

        [DataMember]
        public string Company { get; set; }

        [DataMember]
        public String OrganisationID { get; set; }

        [DataMember]
        public String PremiseKey { get; set; }

        [DataMember]
        public String OrganisationName { get; set; }

        [DataMember]
        public String OrganisationAddress { get; set; }

        [DataMember]
        public String OrganisationAddress1 { get; set; }

        [DataMember]
        public String OrganisationAddress2 { get; set; }

        [DataMember]
        public String OrganisationAddress3 { get; set; }

        [DataMember]
        public String OrganisationAddress4 { get; set; }

        [DataMember]
        public String OrganisationCity { get; set; }

        [DataMember]
        public String OrganisationState { get; set; }

        [DataMember]
        public String OrganisationPostCode { get; set; }

        [DataMember]
        public String OrganisationCountryCode { get; set; }

        [DataMember]
        public String ODBCCountyCode { get; set; }

        [DataMember]
        public String OrganisationCountry { get; set; }

        [DataMember]
        public String OrganisationContactName { get; set; }

        [DataMember]
        public String OrganisationContactFamilyName { get; set; }

        [DataMember]
        public String OrganisationContactGivenNames { get; set; }

        [DataMember]
        public String OrganisationContactNumber { get; set; }

        [DataMember]
        public String OrganisationContactEmailAddress { get; set; }

        [DataMember]
        public String OrganisationPaymentCurrency { get; set; }

        [DataMember]
        public Int32? TimeZone { get; set; }

        [DataMember]
        public String TimeZoneRegion { get; set; }

        [DataMember]
        public Int32? SubscriptionPlan { get; set; }

        [DataMember]
        public SubscriptionPrice SubscriptionDetails { get; set; }

        [DataMember]
        public DateTime? SubscriptionPlanStartDate { get; set; }

        [DataMember]
        public DateTime? SubscriptionPlanEndDate { get; set; }

        [DataMember]
        public String SubscriptionActivated { get; set; }

        [DataMember]
        public Int32? ProductID { get; set; }

        [DataMember]
        public Int32? ProductOrdinal { get; set; }

        [DataMember]
        public Int32? BillingFrequency { get; set; }

        [DataMember]
        public DateTime? OnboardingTime { get; set; }

        [DataMember]
        public String LicensedProduct { get; set; }

        [DataMember]
        public String ProductVersion { get; set; }

        [DataMember]
        public Int32? NumberCompanies { get; set; }

        [DataMember]
        public Int32? NumberUsers { get; set; }

        [DataMember]
        public Int32? SerialKeyBatchID { get; set; }

        [DataMember]
        public String PasswordHash { get; set; }

        [DataMember]
        public String PromoCode { get; set; }

        /// <summary>
        /// These hold identifiers for the Stripe payment service as plain strings; this class
        /// neither generates nor checks them.
        /// </summary>
        [DataMember]
        public String StripeCustomerID { get; set; }

        [DataMember]
        public String StripeSubscriptionID { get; set; }

        [DataMember]
        public String StripeLastInvoiceID { get; set; }

        [DataMember]
        public String CurrencySymbol { get; set; }

        [DataMember]
        public Boolean? AdvancedDB { get; set; }

        [DataMember]
        public Boolean? DefaultFavouritesUsed { get; set; }

        [DataMember]
        public Int32? DesktopConnectorPollInterval { get; set; }

        [DataMember]
        public String OrgType { get; set; }

        [DataMember]
        public Boolean? CompanyPrecedenceEnabled { get; set; }

        [DataMember]
        public DateTime? LastLogin { get; set; }

        [DataMember]
        public DateTime? LastPolled { get; set; }

        [DataMember]
        public Boolean? AdvisorAccess { get; set; }

        [DataMember]
        public String ConnectorServerAddress { get; set; }

        [DataMember]
        public String BillingEmailAddress { get; set; }

        [DataMember] 
        public Boolean? DisplayAllProducts { get; set; }

        [DataMember] 
        public IROrganisationInfo IROrganisationInfo { get; set; }
        public OrganisationDefinition() 
        {
            IROrganisationInfo = new IROrganisationInfo();
            this.SubscriptionDetails = new SubscriptionPrice();
        }

        /// <summary>
        /// Copies the record and gives the copy its own SubscriptionDetails, when the record has
        /// one (a deserialized record may not). Other reference members, including
        /// IROrganisationInfo, are still shared with the original.
        /// </summary>
        public object Clone()
	    {
		    // Strings and nullable values copied here need no further work; at this point only the
		    // mutable nested objects are shared with the original.
		    OrganisationDefinition clonedOrganisationDefinition = (OrganisationDefinition)this.MemberwiseClone();
            // We need to deep copy the SubscriptionPrice
            clonedOrganisationDefinition.SubscriptionDetails = (SubscriptionPrice)clonedOrganisationDefinition.SubscriptionDetails?.Clone();
            return clonedOrganisationDefinition;
	    }

        /// <summary>
        /// Looks up a public property by its exact, case-sensitive name through reflection and
        /// returns the value as text via Convert.ToString. An unknown name returns null, while a
        /// known property holding null returns an empty string, so callers can tell the two cases
        /// apart. For example, NumberUsers holding 5 gives "5", and a DateTime? value is formatted
        /// with the current culture.
        /// </summary>
        public string GetPropertyValue(string name)
        {
            if (this.GetType().GetProperty(name) != null)
            {
                // Nested objects such as SubscriptionDetails are turned into text by their own
                // ToString, so the result for them depends on that class.
                return System.Convert.ToString(this.GetType().GetProperty(name).GetValue(this, null));
            }
            else
            {
                return null;
            }
        }
    }
}
