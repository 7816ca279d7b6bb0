using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// The options for the SubscriptionCheck updates
	/// </summary>
	/// <seealso cref="System.ICloneable" />
	[Serializable]
	[DataContract]
	public class SubscriptionCheck : ICloneable
	{
		/// <summary>
		/// Gets or sets the company attached to this subscription
		/// </summary>
		[DataMember(Name="p_company")]
		public string Company { get; set; }		
		/// <summary>
		/// Gets or sets the organisation serial key attached to this subscription
		/// </summary>
		[DataMember(Name="p_key")]
		public string OrganisationSerialKey { get; set; }	// link between website and IR_EP - IR_EP also stores this OSK
		/// <summary>
		/// Gets or sets the subscription expiry date
		/// </summary>
		[DataMember(Name="p_expirydate")]
		private string p_expirydate { get; set; }
		/// <summary>
		/// Convert the string expiry date into a date
		/// </summary>
		public DateTime? ExpiryDate
		{
			get
			{
				// Empty or missing text gives null. Otherwise the string is parsed with the
				// current culture, so a date the culture cannot read throws FormatException here,
				// not during deserialisation.
				if (string.IsNullOrEmpty(p_expirydate)) return null;
				else return Convert.ToDateTime(p_expirydate);
			}
		
		}
		/// <summary>
		/// Gets or sets the p_installdate (DateTime)
		/// </summary>
		/// <value>
		/// The p_installdate (DateTime)
		/// </value>
		[DataMember(Name="p_installdate")]
		public string p_installdate { get; set; }
		/// <summary>
		/// Convert the installation date to a nullable DateTime field
		/// </summary>
		public DateTime? InstallationDate
		{
			get
			{
				// Same rule as ExpiryDate: empty means null, otherwise culture-dependent parsing
				// that can throw on an unreadable string.
				if (string.IsNullOrEmpty(p_installdate)) return null;
				else return Convert.ToDateTime(p_installdate);
			}
		}
		/// <summary>
		/// Gets or sets the p_maintenddate ( DateTime)
		/// </summary>
		/// <value>
		/// The p_maintenddate ( DateTime)
		/// </value>
		[DataMember(Name="p_maintenddate")]
		private string p_maintenddate { get; set; }
		/// <summary>
		/// Convert the MaintenanceEndDate to a nullable DateTime field
		/// </summary>
		public DateTime? MaintenanceEndDate
		{
			get
			{
				// Same rule as ExpiryDate: empty means null, otherwise culture-dependent parsing
				// that can throw on an unreadable string.
				if (string.IsNullOrEmpty(p_maintenddate)) return null;
				else return Convert.ToDateTime(p_maintenddate);
			}
		}

		/// <summary>
		/// Creates a shallow copy of the SubscriptionCheck
		/// </summary>
		/// <returns />
		public object Clone()
		{
			// Shallow copy is enough because every member is a string; the date properties are
			// recomputed from the copied strings.
			return this.MemberwiseClone();
		}
	}
}
