using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// Represents a subscription payment (NOT A LIVE STRIPE)
	/// </summary>
	[Serializable]
	[DataContract]
	public class SubscriptionPayment
	{
		/// <summary>
		/// Gets or sets the type of update for this subscriptionpayment
		/// </summary>
		[DataMember(Name="p_updateType")]
		public string UpdateType { get; set; }
		/// <summary>
		/// Gets or sets the company associated with a payment (NOT A STRIPE.com PAYMENT)
		/// </summary>
		[DataMember(Name="p_company")]
		public string Company { get; set; }
		/// <summary>
		/// Gets or sets the OrganisationSerialKey (NOT A STRIPE.com PAYMENT)
		/// </summary>
		[DataMember(Name="p_key")]
		public string OrganisationSerialKey { get; set; }
		/// <summary>
		/// Gets or sets the ProductID
		/// </summary>
		[DataMember(Name="p_ProductID")]
		public int? ProductID { get; set; }
		/// <summary>
		/// Gets or sets the ProductOrdinal
		/// </summary>
		[DataMember(Name="p_ProductOrdinal")]
		public int? ProductOrdinal { get; set; }
		/// <summary>
		/// Gets or sets the number of IR Express users associated with this payment
		/// </summary>
		[DataMember(Name="p_numberofusers")]
		public int? NumberOfUsers { get; set; }
		/// <summary>
		/// Gets or sets the number of AccountRight LIVE companies coming with this payment
		/// </summary>
		[DataMember(Name="p_numberoffiles")]
		public int? NumberOfCompanies { get; set; }
		/// <summary>
		/// Gets or sets the expiry date of the subscription associted with this subscriptionPayment
		/// </summary>
		[DataMember(Name="p_enddate")]
		public string ExpiryDate { get; set; }
		/// <summary>
		/// Gets or sets the invoice date (not the Stripe.com invoice date)
		/// </summary>
		[DataMember(Name="p_invoicedate")]
		public string InvoiceDate { get; set; }
		/// <summary>
		/// Gets or sets the invoice number (an Australian reader may recall that invoices in Australia have two references - Customer Ref and Invoice Number; in the US the reverse
		/// </summary>
		[DataMember(Name="p_invoicenumber")]
		public string InvoiceNumber { get; set; }
		/// <summary>
		/// Gets or sets any comments related to this payment
		/// </summary>
		[DataMember(Name="p_comments")]
		public string Comments { get; set; }
	}
}
