namespace IXLAVO.JSON_Classes.Sale.Order
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	/// <summary>
	/// Container for MiscellaneousSalesOrder objects.
	/// </summary>
	[DataContract]
	[Serializable]
	public class MiscellaneousSalesOrders
	{
		/// <summary>
		/// A list of invoice entries.
		/// </summary>
		[DataMember(Name = "Items")]
		public List<MiscellaneousSalesOrder> Items;

		/// <summary>
		/// The server-side URL for retrieving remaining entries in the collection.
		/// </summary>
		[DataMember(Name = "NextPageLink")]
		public string NextPageLink;

		/// <summary>
		/// A count of the number of entries in this page.
		/// </summary>
		[DataMember(IsRequired = false, Name = "Count")]
		public int Count;
	}

	/// <summary>
	/// Misc sales order data.the specific Miscellaneous Sale Order which struct BaseSalesOrder. 
	/// </summary>
	[DBTableProperty(TableName="MiscellaneousSalesOrder", APIName = "Sale/Order/Miscellaneous", IncludeInExtract = true, ParentContainer = typeof(MiscellaneousSalesOrders), PrimaryKey1 = "MiscellaneousSalesOrder_UID")]
	public class MiscellaneousSalesOrder :BaseSalesOrder
	{
		/// <summary>
		/// The order UID
		/// </summary>
		[DataMember(Name = "UID")]
		[DBFieldProperty(ColumnName = "MiscellaneousSalesOrder_UID", ColumnType = "GUID")]
		public Guid MiscellaneousSalesOrder_UID { get; set; }

		/// <summary>
		/// The order ID
		/// </summary>
		[DBFieldProperty(ColumnName = "MiscellaneousSalesOrder_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal MiscellaneousSalesOrder_ID => JSON.GUIDToLongIntHash(this.MiscellaneousSalesOrder_UID);

		/// <summary>
		/// The order terms
		/// </summary>
		[DataMember(Name = "Terms")]
		public IXLAVO.JSON_Classes.Contact.Terms Terms_UID { get; set; }

		/// <summary>
		/// The container for misc sales order lines
		/// </summary>
		[DataMember(Name = "Lines")]
		[DBSecondaryTableProperty(
			Type = typeof(MiscellaneousSalesOrderLine), 
			PrimaryKey1 = "MiscellaneousSalesOrder_UID", 
			PrimaryKey1Value = "MiscellaneousSalesOrder_UID",
			PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column)]
		public List<MiscellaneousSalesOrderLine> Lines { get; set; }
	}
}
