using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// This class encapsulates the different products that IR has
	/// </summary>
	[Serializable]
	[DataContract
		, SuppressMessage("Microsoft.Style", "CA1724:TypeNamesShouldNotMatchNamespaces", MessageId = "IR.ProductLevel")]
	public class ProductLevel
	{
		/// <summary>
		/// Gets or sets the code (1 = IR pro, IR Express, IR AccountApps
		/// </summary>
		[DataMember]
		public int? Code { get; set; }
		/// <summary>
		/// Gets or sets the product name, e.g, IR PRO, IR Express
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Returns the name of the product - used when populating combo boxes.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Name is nullable, so a ProductLevel with no name shows as a null item in a combo
			// box; nothing here falls back to Code.
			return Name;
		}
	}
}
