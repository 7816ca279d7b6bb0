using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	// Subscription Information	(Stripe JSON object) - not every detail is included
	// https://stripe.com/docs/api#retrieve_subscription
	/// <summary>
	/// Represents the subscription information (from Stripe JSON object) - not every detail is included.
	/// https://stripe.com/docs/api#retrieve_subscription
	/// </summary>
	[DataContract]
	[Serializable]
	public class SubscriptionPrice : ICloneable
	{
		/// <summary>
		/// Gets or sets the PlanID that relates to the subscription
		/// </summary>
		[DataMember(Name = "misp_planid")]
		public int PlanID { get; set; }		// corresponds to the manual/original Plan ID - not the Stripe.com Plan ID (which is also stored for backwards compatibility)
		/// <summary>
		/// Gets or sets the company associated with the subscription
		/// </summary>
		[DataMember(Name = "misp_company")]
		public string Company { get; set; }
		/// <summary>
		/// Gets or sets the description associated with the subscription
		/// </summary>
		[DataMember(Name = "misp_description")]
		public string Description { get; set; }
		/// <summary>
		/// Gets or sets the vendor - only ever set to stripe at this stage.
		/// </summary>
		[DataMember(Name = "misp_vendor")]
		public string Vendor { get; set; }		// hard-coded to reference Stripe
		/// <summary>
		/// Gets or sets the ProductID (IR Pro, Express etc.)
		/// </summary>
		[DataMember(Name = "misp_productid")]
		public int? ProductID { get; set; }
		/// <summary>
		/// Gets or sets the Ordinal  (Product Ordinal) (for sorting purposes)
		/// </summary>
		[DataMember(Name = "misp_ordinal")]
		public int? Ordinal { get; set; }
		/// <summary>
		/// Gets or sets the number of users the subscription is associated with
		/// </summary>
		[DataMember(Name = "misp_numberusers")]
		public int? Users { get; set; }
		/// <summary>
		/// Gets or sets the number of Companies/files the subscription is associated with
		/// </summary>
		[DataMember(Name = "misp_magic")]
		public int? Magic { get; set; }

		/// <summary>
		/// Creates a shallow copy of the subscription price
		/// </summary>
		/// <returns />
		public object Clone()
		{
			// All members are strings or value types, so the memberwise copy shares no mutable
			// state with the original. PlanID is a non-nullable int, so a missing misp_planid
			// deserialises as 0.
			return this.MemberwiseClone();
		}
	}
}
