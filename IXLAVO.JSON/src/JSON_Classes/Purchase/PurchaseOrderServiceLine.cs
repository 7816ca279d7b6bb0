/*
 * Maps service purchase-order lines to the table ServicePurchaseOrderLineB. Unlike the item and
 * miscellaneous lines, it derives from BaseBillLine directly and links to both an account and an
 * item.
 */
using System;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Inventory;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Purchase
{
    [Serializable]
    [DataContract]
    [DBTableProperty(
        TableName = "ServicePurchaseOrderLineB",
        IncludeInExtract = true)]
    public class PurchaseOrderServiceLine : BaseBillLine
    {
		/// <summary>
		/// This hashes a fresh Guid.NewGuid() on each read, so there is no stored line key and
		/// repeated reads can differ.
		/// </summary>
		[DBFieldProperty (ColumnName = "ServicePurchaseOrderLine_ID", ColumnType = JSON.DB_DECIMAL)]
		public Decimal ServicePurchaseOrderLine_ID
		{
            get
            {
                return JSON.GUIDToLongIntHash(Guid.NewGuid());
            }
		}

        /// <summary>
        /// This has no DataMember, so the JSON does not fill it and it must be set separately.
        /// </summary>
        [DBFieldProperty(ColumnName = "ServicePurchaseOrder_UID", ColumnType = JSON.DB_GUID)]
        public Guid ServicePurchaseOrder_UID { get; set; }

        /// <summary>
        /// Computed on each read by hashing ServicePurchaseOrder_UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "ServicePurchaseOrder_ID", ColumnType = JSON.DB_DECIMAL)]
        public decimal ServicePurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(ServicePurchaseOrder_UID);
            }
        }

        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = JSON.DB_DECIMAL, ChildColumnName = "ID")]
		[DataMember (Name = "Account")]
		public AccountLink Account_UID { get; set; }

		[DBFieldProperty (ColumnName = "Item_ID", ColumnType = JSON.DB_DECIMAL, ChildColumnName = "ID")]
		[DataMember (Name = "Item")]
		public ItemLink Item_UID { get; set; }
    }
}
