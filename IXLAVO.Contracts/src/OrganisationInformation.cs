using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    /// <summary>
    /// This class contains information about an organisation. It combines information that is normally available on the 
    /// OrganisationDefinition and on the information that's on the website (in the ProductDetail and SubscriptionPrice classes)
    /// </summary>
    [Serializable]
    [DataContract]
    public class OrganisationInformation : OrganisationDefinition
    {
        /// <summary>
        /// Gets or sets the miprd_desc from the Productdetail class (descriptive text for a product - could be multiple)
        /// </summary>
        [DataMember]
        public string SubscriptionDescription { get; set; }
        /// <summary>
        /// Gets or sets the misp_vendor from the SubscriptionPrice - e.g. Stripe is the only active vendor today
        /// </summary>
        [DataMember]
        public string SubscriptionVendor { get; set; }
    }
}
