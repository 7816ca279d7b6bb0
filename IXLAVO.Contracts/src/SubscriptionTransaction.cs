using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// Represents the Windcave information as it relates to transactions that arise from our subscription website.
	/// </summary>
	[Serializable]
	[DataContract]
	public class SubscriptionTransaction
	{

		// From Windcave itself
		/// <summary>
		/// Gets or sets the transaction ID
		/// </summary>
		[DataMember]
		public int? ID { get; set; }
		/// <summary>
		/// Gets or sets the organisation ID
		/// </summary>
		[DataMember]
		public string OrganisationID { get; set; }
		/// <summary>
		/// Gets or sets the transaction date of the event being recorded
		/// </summary>
		[DataMember]
		public DateTime? TransactionDate { get; set; }
		/// <summary>
		/// Gets or sets the authorisation code
		/// </summary>
		[DataMember]
		public string AuthorisationCode { get; set; }
		/// <summary>
		/// Gets or sets the response code
		/// </summary>
		[DataMember]
		public string ResponseCode { get; set; }
		/// <summary>
		/// Gets or sets the response message
		/// </summary>
		[DataMember]
		public string ResponseMessage { get; set; }
		/// <summary>
		/// Gets or sets the invoice number
		/// </summary>
		[DataMember]
		public string InvoiceNumber { get; set; }
        /// <summary>
        /// Gets or sets the invoice reference
        /// </summary>
        [DataMember]
        public string InvoiceReference { get; set; }
		/// <summary>
		/// Gets or sets the total amount of the transaction (as a long)
		/// </summary>
		[DataMember]
		public long? TotalAmount { get; set; }
		/// <summary>
		/// Gets the decimal dash of the total amount field (as a decimal divide by 100)
		/// </summary>
		public decimal? DecimalTotalAmount
        {
            get
            {
                // TotalAmount holds minor units, e.g. 12345 becomes 123.45m. The m suffix keeps
                // the division decimal, so no floating-point rounding occurs. A null amount stays
                // null rather than becoming 0.
                return (TotalAmount == null) ? (decimal?)null : TotalAmount / 100.0m;
            }
        }
		/// <summary>
		/// Gets or sets the WindCave transaction ID
		/// </summary>
		[DataMember]
		public long? TransactionID { get; set; }
        /// <summary>
        /// Gets or sets the transaction status
        /// </summary>
        [DataMember]
        public bool? TransactionStatus { get; set; }
	}
}
