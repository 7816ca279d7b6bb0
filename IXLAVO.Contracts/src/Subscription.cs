using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// This class encapsulates the subscription details
	/// </summary>
	[DataContract]
	[Serializable]
	public class Subscription
	{
		/// <summary>
		/// Gets or sets the subscription price
		/// </summary>
		[DataMember(Name = "plan")]
		public SubscriptionPrice SubscriptionPrice { get; set; }
		/// <summary>
		/// Gets or sets the product detail
		/// </summary>
		[DataMember(Name = "product")]
		public ProductDetail ProductDetail { get; set; }
	}
}
