using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// The website has a concept called a product that is used to display different types of subscriptions/offering.
	/// This encapsulated the information about a product.  
	/// </summary>
	[DataContract]
	[Serializable]
	public class ProductDetail
	{
		/// <summary>
		/// Gets or sets the Company
		/// </summary>
		[DataMember(Name = "miprd_company")]
		public string Company { get; set; }
		/// <summary>
		/// Gets or sets the ProductID
		/// </summary>
		[DataMember(Name = "miprd_productid")]
		public int? ProductID { get; set; }
		/// <summary>
		/// Gets or sets the Ordinal - this is a sequential number that may be used to sort/sequence products
		/// </summary>
		[DataMember(Name = "miprd_ordinal")]
		public int? Ordinal { get; set; }
		/// <summary>
		/// Gets or sets the Name
		/// </summary>
		[DataMember(Name = "miprd_name")]
		public string Name { get; set; }
		/// <summary>
		/// Gets or sets the description
		/// </summary>
		[DataMember(Name = "miprd_desc")]
		public string Description { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this product is active or not
		/// </summary>
		[DataMember(Name = "miprd_active")]
		public string Active { get; set; }
		/// <summary>
		/// gets or sets if this is the default product or not (used for the web's pricing page)
		/// </summary>
		[DataMember(Name = "miprd_default")]
		public string Default { get; set; }
	}
}
