using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    /// <summary>
    /// Represents the information in the IRPaymentLog Table  (remember that Stripe decribes a subscription as an ongoing arrangement that covers certified/drafts/intuitive or is about to expire (so gives an opportunity to extend/upgrade).
    /// </summary>
    [Serializable]
    [DataContract]
    public class StripePayment 
    {
        /// <summary>
        /// Gets or sets the payment log id (which is the unique primary key field for this record)
        /// </summary>
        [DataMember]
        public int? PaymentLogID { get; set; }
        /// <summary>
        /// Gets or sets the company name
        /// </summary>
        [DataMember]
        public string Company { get; set; }
        /// <summary>
        /// Gets or sets the OrganisationID for this record
        /// </summary>
        [DataMember]
        public string OrganisationID { get; set; }
        /// <summary>
        /// Gets or sets the CustomerID for this record (Stripe.com's Customer ID)
        /// </summary>
        [DataMember]
        public string CustomerID { get; set; }      // Stripe's CustomerID
        /// <summary>
        /// Gets or sets the SubscriptionID for this record (Stripe.com's Subscription ID)
        /// </summary>
        [DataMember]
        public string SubscriptionID { get; set; }  // Stripe's SubscriptionID
        /// <summary>
        /// Gets or sets the SubscriptionPlan for this record (ID of the kind of subscription it is - these IDs are related to the SubscriptionPrice/Subscription definition
        /// </summary>
        [DataMember]
        public int? SubscriptionPlan { get; set; }
        /// <summary>
        /// Gets or sets the Product Code for this record
        /// </summary>
        [DataMember]
        public int? ProductID { get; set; }
        /// <summary>
        /// Gets or sets the Product Ordinal (used for sorting purposes)
        /// </summary>
        [DataMember]
        public int? ProductOrdinal { get; set; }
        /// <summary>
        /// Gets or sets the NumberOfUsers able to use the Express Product
        /// </summary>
        [DataMember]
        public int? NumberOfUsers { get; set; }
        /// <summary>
        /// Gets or sets the Number of AccountRight (Live) Companies 
        /// </summary>
        [DataMember]
        public int? NumberOfCompanies { get; set; }
        /// <summary>
        /// Gets or sets the InvoiceID (Stripe.com's Invoice ID)
        /// </summary>
        [DataMember]
        public string InvoiceID { get; set; }       // Invoice ID
        /// <summary>
        /// Gets or sets the Date of the Stripe.com Invoice
        /// </summary>
        [DataMember]
        public DateTime? InvoiceDate { get; set; }   // Invoice Date
        /// <summary>
        /// Gets or sets the currency of the Invoice Amount
        /// </summary>
        [DataMember]
        public string InvoiceCurrency { get; set; } // Invoice Currency
        /// <summary>
        /// Gets or sets the amount of the Stripe.com Invoice
        /// </summary>
        [DataMember]
        public decimal? InvoiceAmount { get; set; }  // Invoice Amount
        /// <summary>
        /// Gets or sets the VAT Percent rate
        /// </summary>
        [DataMember]
        public decimal? VatPercent { get; set; }     // Vat Percent
        /// <summary>
        /// Gets or sets the VAT Amount
        /// </summary>
        [DataMember]
        public decimal? VatAmount { get; set; }      // VAT Amount
        /// <summary>
        /// Gets or sets the number of months the subscription is ongoing for
        /// </summary>
        [DataMember]
        public int? SubscriptionIntervalCount { get; set; } // Subscription Interval Count - number of months the subscription is ongoing
        /// <summary>
        /// Gets or sets either Month or Year (Stripe's subscription are either monthly or annual)
        /// </summary>
        [DataMember]
        public string SubscriptionInterval { get; set; } // Subscription Interval (Month/Year)
        /// <summary>
        /// Gets or sets the end date of the subscription
        /// </summary>
        [DataMember]
        public DateTime? SubscriptionEndDate { get; set; }  // Subscription End Date (auto calculate/set)
		/// <summary>
		/// Gets or sets the PromoCode that is applied or being applied to this subscription
		/// </summary>
		[DataMember]
        public string PromoCode { get; set; }        // applicable to any Stripe invoice for the customer - used when changing subscription plans
    }
}
