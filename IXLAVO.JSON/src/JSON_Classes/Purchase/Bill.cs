/*
 * Declares the five concrete purchase bill types: a general bill, plus item, miscellaneous,
 * professional and service bills. Each is mapped by DBTablePropertyAttribute to its own table and
 * API path, and each has a page container named as its ParentContainer. Every bill reads its GUID
 * from the JSON key UID and exposes a decimal ID column that JSON.GUIDToLongIntHash computes from
 * that GUID each time it is read. The item, miscellaneous, professional and service bills also
 * hold Lines lists. The DBSecondaryTablePropertyAttribute on each list ties a key property on the
 * line to the parent's UID column. The line classes carry that parent UID and its hashed ID, but
 * neither has a DataMember. PurchaseLink is a reference object that uses the same UID-to-ID
 * scheme.
 */
namespace IXLAVO.JSON_Classes.Purchase
{
    /// <summary>
    /// Stored in the Bill table, read from the Purchase/Bill API path and keyed by Bill_UID. It has
    /// no Lines list, and its Terms is the only one in this namespace that is mapped to a secondary
    /// table.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    [DBTablePropertyAttribute(TableName = "Bill", APIName = "Purchase/Bill", IncludeInExtract = true, PrimaryKey1 = "Bill_UID", ParentContainer = typeof(Bills))]
    public class Bill : BaseBill
    {
        /// <summary>
        /// The service sends this as UID.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName="Bill_UID", ColumnType="GUID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name="UID")]
        public System.Guid Bill_UID { get; set; }
        /// <summary>
        /// Has no DataMember, so it is not part of the JSON contract. The getter hashes the current
        /// Bill_UID on every read, so the stored DECIMAL(28,0) value follows any later change to
        /// the UID.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "Bill_ID", ColumnType="DECIMAL(28,0)")]
        public decimal Bill_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(this.Bill_UID);
            }
        }

        [DBFieldPropertyAttribute(ColumnName = "ShipToAddress", ColumnType = "CHAR(255)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ShipToAddress")]
        public string ShipToAddress { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "Freight", ColumnType = "DECIMAL(13,2)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Freight", IsRequired = false)]
        public decimal Freight { get; set; }

        /// <summary>
        /// The JSON key is FreightTaxCode and the column is FreightTaxCode_ID, paired with the
        /// link's ID member; the _UID suffix in the property name matches neither.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "FreightTaxCode")]
        public IXLAVO.JSON_Classes.General_Ledger.TaxCodeLink FreightTaxCode_UID { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "ShippingMethod", ColumnType = "CHAR(255)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ShippingMethod")]
        public string ShippingMethod { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "BillType", ColumnType = "CHAR(20)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "BillType")]
        public string BillType { get; set; }

        /// <summary>
        /// Not a column of Bill. The secondary-table attribute stores the Terms object in
        /// PurchaseOrderTermsB, and PrimaryKeyValueType.Column marks PrimaryKey1Value as a column
        /// name. That means the Terms_UID key there takes its value from this bill's Bill_UID
        /// column.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Terms")]
        [DBSecondaryTablePropertyAttribute(Type=typeof(IXLAVO.JSON_Classes.Contact.Terms), TableName = "PurchaseOrderTermsB", 
        PrimaryKey1="Terms_UID", PrimaryKey1Type=DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, 
        PrimaryKey1Value = "Bill_UID")]
        public IXLAVO.JSON_Classes.Contact.Terms Terms_UID { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "BillDeliveryStatus", ColumnType = "CHAR(20)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "BillDeliveryStatus")]
        public string BillDeliveryStatus { get; set; }
    }

    /// <summary>
    /// Holds one page of item bills; PurchaseOrderItem names this type as its ParentContainer.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class ItemPurchaseOrders
    {
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Items")]
        public System.Collections.Generic.List<PurchaseOrderItem> Items;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "NextPageLink")]
        public string NextPageLink;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// Stored in ItemPurchaseOrderB and read from Purchase/Bill/Item. On top of BaseBill it adds
    /// the same members as PurchaseOrderService, with only the line type being different.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    [DBTablePropertyAttribute(TableName = "ItemPurchaseOrderB", APIName = "Purchase/Bill/Item", IncludeInExtract = true, PrimaryKey1 = "ItemPurchaseOrder_UID", ParentContainer = typeof(ItemPurchaseOrders))]
    public class PurchaseOrderItem : BaseBill
    {
        /// <summary>
        /// Receives the JSON key UID. Both ItemPurchaseOrder_ID and the Lines key mapping read
        /// their value from this property.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName="ItemPurchaseOrder_UID", ColumnType="GUID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name="UID")]
        public System.Guid ItemPurchaseOrder_UID { get; set; }
        /// <summary>
        /// Recomputed from ItemPurchaseOrder_UID on each read, in the same way as Bill_ID; it has
        /// no JSON key.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "ItemPurchaseOrder_ID", ColumnType="DECIMAL(28,0)")]
        public decimal ItemPurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(this.ItemPurchaseOrder_UID);
            }
        }

        [DBFieldPropertyAttribute(ColumnName = "ShipToAddress", ColumnType = "CHAR(255)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ShipToAddress")]
        public string ShipToAddress { get; set; }

        /// <summary>
        /// Each PurchaseOrderItemLine is stored in ItemPurchaseOrderLineB. PrimaryKey1 names the
        /// line's ItemPurchaseOrder_UID property, and PrimaryKey1Value names this bill's
        /// ItemPurchaseOrder_UID column as the source of its value.
        /// </summary>
        [DBSecondaryTablePropertyAttribute(Type=typeof(PurchaseOrderItemLine), PrimaryKey1="ItemPurchaseOrder_UID", PrimaryKey1Type=DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "ItemPurchaseOrder_UID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Lines")]
        public System.Collections.Generic.List<PurchaseOrderItemLine> Lines { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "Freight", ColumnType = "DECIMAL(13,2)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Freight", IsRequired = false)]
        public decimal Freight { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "FreightTaxCode")]
        public IXLAVO.JSON_Classes.General_Ledger.TaxCodeLink FreightTaxCode_UID { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "ShippingMethod", ColumnType = "CHAR(255)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ShippingMethod")]
        public string ShippingMethod { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "BillDeliveryStatus", ColumnType = "CHAR(20)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "BillDeliveryStatus")]
        public string BillDeliveryStatus { get; set; }

        /// <summary>
        /// Has only a DataMember, so Terms is read from the JSON but gets no column or
        /// secondary-table mapping here, unlike Bill.Terms_UID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Terms")]
        public IXLAVO.JSON_Classes.Contact.Terms Terms_UID { get; set; }
    }

    /// <summary>
    /// The table attribute gives a table name but no APIName, PrimaryKey1 or ParentContainer; lines
    /// arrive only inside a parent's Lines list.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    [DBTablePropertyAttribute(TableName = "ItemPurchaseOrderLineB", IncludeInExtract = true)]
    public class PurchaseOrderItemLine : BaseBillLine
    {
        /// <summary>
        /// Hashes a freshly generated GUID on each read, so its value is not derived from any field
        /// and two reads of the same line give different numbers.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "ItemPurchaseOrderLine_ID", ColumnType="DECIMAL(28,0)")]
        public decimal ItemPurchaseOrderLine_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(System.Guid.NewGuid());
            }
        }

        /// <summary>
        /// Has no DataMember, so deserialization does not fill it. The parent's Lines attribute
        /// names this property as the key that receives the parent's ItemPurchaseOrder_UID column.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "ItemPurchaseOrder_UID", ColumnType = "GUID")]
        public System.Guid ItemPurchaseOrder_UID { get; set; }
        /// <summary>
        /// Computed from this line's own copy of the parent UID, by the same hash the parent uses
        /// for its ItemPurchaseOrder_ID.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "ItemPurchaseOrder_ID", ColumnType="DECIMAL(28,0)")]
        public decimal ItemPurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(this.ItemPurchaseOrder_UID);
            }
        }
        
        /// <summary>
        /// The quantity and price columns are DECIMAL(18,6), which keeps six decimal places,
        /// against two for the bill totals.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "BillQuantity", ColumnType = "DECIMAL(18,6)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "BillQuantity", IsRequired = false)]
        public decimal BillQuantity { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "ReceivedQuantity", ColumnType = "DECIMAL(18,6)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ReceivedQuantity", IsRequired = false)]
        public decimal ReceivedQuantity { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "BackorderQuantity", ColumnType = "DECIMAL(18,6)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "BackorderQuantity", IsRequired = false)]
        public decimal BackorderQuantity { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "UnitPrice", ColumnType = "DECIMAL(18,6)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "UnitPrice", IsRequired = false)]
        public decimal UnitPrice { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "DiscountPercent", ColumnType = "DECIMAL(8,2)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "DiscountPercent")]
        public double DiscountPercent { get; set; }

        /// <summary>
        /// The JSON key is Item, the column is Item_ID paired with the link's ID member, and the
        /// property is named Item_UID.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "Item_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Item")]
        public IXLAVO.JSON_Classes.Inventory.ItemLink Item_UID { get; set; }
    }

    /// <summary>
    /// Holds one page of miscellaneous bills; MiscellaneousPurchaseOrder names this type as its
    /// ParentContainer.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class MiscellaneousPurchaseOrders
    {
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Items")]
        public System.Collections.Generic.List<MiscellaneousPurchaseOrder> Items;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "NextPageLink")]
        public string NextPageLink;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// Stored in MiscellaneousPurchaseOrderB and read from Purchase/Bill/Miscellaneous. To BaseBill
    /// it adds just four members: its UID, the hashed ID, Terms and Lines.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    [DBTablePropertyAttribute(TableName = "MiscellaneousPurchaseOrderB", APIName = "Purchase/Bill/Miscellaneous", IncludeInExtract = true, PrimaryKey1 = "MiscellaneousPurchaseOrder_UID", ParentContainer = typeof(MiscellaneousPurchaseOrders))]
    public class MiscellaneousPurchaseOrder : BaseBill
    {
        [DBFieldPropertyAttribute(ColumnName="MiscellaneousPurchaseOrder_UID", ColumnType="GUID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name="UID")]
        public System.Guid MiscellaneousPurchaseOrder_UID { get; set; }
        [DBFieldPropertyAttribute(ColumnName = "MiscellaneousPurchaseOrder_ID", ColumnType="DECIMAL(28,0)")]
        public decimal MiscellaneousPurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(this.MiscellaneousPurchaseOrder_UID);
            }
        }

        /// <summary>
        /// Read from JSON only; no column or secondary-table attribute maps it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Terms")]
        public IXLAVO.JSON_Classes.Contact.Terms Terms_UID { get; set; }

        /// <summary>
        /// Ties each line's MiscellaneousPurchaseOrder_UID property to this bill's
        /// MiscellaneousPurchaseOrder_UID column, and the line rows go to
        /// MiscellaneousPurchaseOrderLineB.
        /// </summary>
        [DBSecondaryTablePropertyAttribute(Type=typeof(MiscellaneousPurchaseOrderLine), PrimaryKey1="MiscellaneousPurchaseOrder_UID", PrimaryKey1Type=DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "MiscellaneousPurchaseOrder_UID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Lines")]
        public System.Collections.Generic.List<MiscellaneousPurchaseOrderLine> Lines { get; set; }
    }

    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    [DBTablePropertyAttribute(TableName = "MiscellaneousPurchaseOrderLineB", IncludeInExtract = true)]
    public class MiscellaneousPurchaseOrderLine : BaseBillLine
    {
        /// <summary>
        /// Produces a new number on every read, because it hashes System.Guid.NewGuid() rather than
        /// a stored value.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "MiscellaneousPurchaseOrderLine_ID", ColumnType="DECIMAL(28,0)")]
        public decimal MiscellaneousPurchaseOrderLine_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(System.Guid.NewGuid());
            }
        }

        /// <summary>
        /// Not filled from JSON; the parent's Lines attribute names it as the key that takes the
        /// parent's UID column.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "MiscellaneousPurchaseOrder_UID", ColumnType = "GUID")]
        public System.Guid MiscellaneousPurchaseOrder_UID { get; set; }
        [DBFieldPropertyAttribute(ColumnName = "MiscellaneousPurchaseOrder_ID", ColumnType="DECIMAL(28,0)")]
        public decimal MiscellaneousPurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(this.MiscellaneousPurchaseOrder_UID);
            }
        }
        
        /// <summary>
        /// The JSON key is Account and the column is Account_ID, paired with the link's ID member.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Account")]
        public IXLAVO.JSON_Classes.General_Ledger.AccountLink Account_UID { get; set; }
    }

    /// <summary>
    /// Holds one page of professional bills; ProfessionalPurchaseOrder names this type as its
    /// ParentContainer.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class ProfessionalPurchaseOrders
    {
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Items")]
        public System.Collections.Generic.List<ProfessionalPurchaseOrder> Items;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "NextPageLink")]
        public string NextPageLink;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// Stored in ProfessionalPurchaseOrderB and read from Purchase/Bill/Professional. It adds its
    /// UID, the hashed ID, Terms, Lines and BillDeliveryStatus, with no ShipToAddress, Freight or
    /// ShippingMethod.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    [DBTablePropertyAttribute(TableName = "ProfessionalPurchaseOrderB", APIName = "Purchase/Bill/Professional", IncludeInExtract = true, PrimaryKey1 = "ProfessionalPurchaseOrder_UID", ParentContainer = typeof(ProfessionalPurchaseOrders))]
    public class ProfessionalPurchaseOrder : BaseBill
    {
        [DBFieldPropertyAttribute(ColumnName="ProfessionalPurchaseOrder_UID", ColumnType="GUID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name="UID")]
        public System.Guid ProfessionalPurchaseOrder_UID { get; set; }
        [DBFieldPropertyAttribute(ColumnName = "ProfessionalPurchaseOrder_ID", ColumnType="DECIMAL(28,0)")]
        public decimal ProfessionalPurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(this.ProfessionalPurchaseOrder_UID);
            }
        }
        /// <summary>
        /// Read from JSON only, with no column or secondary-table mapping.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Terms")]
        public IXLAVO.JSON_Classes.Contact.Terms Terms_UID { get; set; }

        /// <summary>
        /// Ties each line's ProfessionalPurchaseOrder_UID property to this bill's
        /// ProfessionalPurchaseOrder_UID column, and the line rows go to
        /// ProfessionalPurchaseOrderLineB.
        /// </summary>
        [DBSecondaryTablePropertyAttribute(Type=typeof(ProfessionalPurchaseOrderLine), PrimaryKey1="ProfessionalPurchaseOrder_UID", PrimaryKey1Type=DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "ProfessionalPurchaseOrder_UID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Lines")]
        public System.Collections.Generic.List<ProfessionalPurchaseOrderLine> Lines { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "BillDeliveryStatus", ColumnType = "CHAR(20)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "BillDeliveryStatus")]
        public string BillDeliveryStatus { get; set; }
    }

    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    [DBTablePropertyAttribute(TableName = "ProfessionalPurchaseOrderLineB", IncludeInExtract = true)]
    public class ProfessionalPurchaseOrderLine : BaseBillLine
    {
        /// <summary>
        /// Hashes a new GUID on each read, so the value differs between reads and has no link to
        /// the line's data.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "ProfessionalPurchaseOrderLine_ID", ColumnType="DECIMAL(28,0)")]
        public decimal ProfessionalPurchaseOrderLine_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(System.Guid.NewGuid());
            }
        }

        /// <summary>
        /// Has no JSON key; the parent's Lines attribute names it as the key that receives the
        /// parent's UID column.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName="ProfessionalPurchaseOrder_UID", ColumnType="GUID")]
        public System.Guid ProfessionalPurchaseOrder_UID { get; set; }
        [DBFieldPropertyAttribute(ColumnName = "ProfessionalPurchaseOrder_ID", ColumnType="DECIMAL(28,0)")]
        public decimal ProfessionalPurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(this.ProfessionalPurchaseOrder_UID);
            }
        }
        
        /// <summary>
        /// A date for each line, separate from the bill's Date in BaseBill. When missing from the
        /// JSON it stays at default(DateTime).
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "Date", ColumnType = "DATETIME")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Date", IsRequired = false)]
        public System.DateTime Date { get; set; }

        /// <summary>
        /// Uses the same Account_ID column and Account JSON key as MiscellaneousPurchaseOrderLine,
        /// but the property is named Account rather than Account_UID.
        /// </summary>
        [DBFieldPropertyAttribute(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Account")]
        public IXLAVO.JSON_Classes.General_Ledger.AccountLink Account { get; set; }
    }

    /// <summary>
    /// A reference to a purchase record. It has no table or field attributes, so it is not mapped
    /// to columns by itself.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class PurchaseLink
    {
        [System.Runtime.Serialization.DataMemberAttribute(Name="UID")]
        public System.Guid UID { get; set; }
        /// <summary>
        /// Has no DataMember, so it is not part of the JSON contract; it is recomputed from UID on
        /// every read.
        /// </summary>
        public decimal ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(this.UID);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Number")]
        public string Number { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "URI")]
        public string URI { get; set; }
    }

    /// <summary>
    /// Holds one page of service bills; PurchaseOrderService names this type as its
    /// ParentContainer.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class Services
    {
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Items")]
        public System.Collections.Generic.List<PurchaseOrderService> Items;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "NextPageLink")]
        public string NextPageLink;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// Stored in ServicePurchaseOrderB and read from Purchase/Bill/Service. Its members match
    /// PurchaseOrderItem except for the type of the lines.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    [DBTablePropertyAttribute(TableName = "ServicePurchaseOrderB", APIName = "Purchase/Bill/Service", IncludeInExtract = true, PrimaryKey1 = "ServicePurchaseOrder_UID", ParentContainer = typeof(Services))]
    public class PurchaseOrderService : BaseBill
    {
        [DBFieldPropertyAttribute(ColumnName="ServicePurchaseOrder_UID", ColumnType="GUID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name="UID")]
        public System.Guid ServicePurchaseOrder_UID { get; set; }
        [DBFieldPropertyAttribute(ColumnName = "ServicePurchaseOrder_ID", ColumnType="DECIMAL(28,0)")]
        public decimal ServicePurchaseOrder_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(this.ServicePurchaseOrder_UID);
            }
        }

        [DBFieldPropertyAttribute(ColumnName = "ShipToAddress", ColumnType = "CHAR(255)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ShipToAddress")]
        public string ShipToAddress { get; set; }

        /// <summary>
        /// Ties each PurchaseOrderServiceLine's ServicePurchaseOrder_UID key to this bill's
        /// ServicePurchaseOrder_UID column.
        /// </summary>
        [DBSecondaryTablePropertyAttribute(Type=typeof(PurchaseOrderServiceLine), PrimaryKey1="ServicePurchaseOrder_UID", PrimaryKey1Type=DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "ServicePurchaseOrder_UID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Lines")]
        public System.Collections.Generic.List<PurchaseOrderServiceLine> Lines { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "Freight", ColumnType = "DECIMAL(13,2)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Freight", IsRequired = false)]
        public decimal Freight { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "FreightTaxCode")]
        public IXLAVO.JSON_Classes.General_Ledger.TaxCodeLink FreightTaxCode_UID { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "ShippingMethod", ColumnType = "CHAR(255)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ShippingMethod")]
        public string ShippingMethod { get; set; }

        [DBFieldPropertyAttribute(ColumnName = "BillDeliveryStatus", ColumnType = "CHAR(20)")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "BillDeliveryStatus")]
        public string BillDeliveryStatus { get; set; }

        /// <summary>
        /// Read from JSON only; unlike Bill.Terms_UID, it has no secondary-table attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Terms")]
        public IXLAVO.JSON_Classes.Contact.Terms Terms_UID { get; set; }
    }
}
