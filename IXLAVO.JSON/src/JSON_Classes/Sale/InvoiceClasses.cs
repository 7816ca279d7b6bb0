/*
 * Describes the three invoice kinds the API serves under Sale/Invoice/Item,
 * Sale/Invoice/Miscellaneous and Sale/Invoice/Professional. Each kind has a paged wrapper (Items,
 * NextPageLink, Count), a header class built on BaseInvoice and a line class built on
 * BaseInvoiceLine. Each header lists its lines through a DBSecondaryTableProperty that pairs the
 * line's header-UID column with the header's own UID column. Each header also sends its Terms to
 * the InvoiceTerms table, keyed by that same UID. Line classes carry the header UID without a
 * DataMember, so JSON never fills it, and every _ID column is computed on read from its GUID
 * through JSON.GUIDToLongIntHash.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Inventory;
using Newtonsoft.Json;

#endregion

namespace IXLAVO.JSON_Classes.Sale
{
    /// <summary>
    /// Paged wrapper named as ItemInvoice's ParentContainer. Items holds one page of results,
    /// NextPageLink is a plain string that is null when absent, and Count stays 0 when the JSON
    /// omits it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ItemInvoices
    {
        /// <summary>
        /// This is a list of all the Item Invoices.
        /// </summary>
        [DataMember(Name = "Items")]
        public List<ItemInvoice> Items;

        //--------------------------------------------------------------------

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        //--------------------------------------------------------------------

        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// Header of an item invoice. Fields shared by all invoice kinds come from BaseInvoice; this
    /// class adds shipping, freight, delivery status and item lines.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "ItemInvoice", APIName = "Sale/Invoice/Item", IncludeInExtract = true, ParentContainer = typeof(ItemInvoices))]
    public class ItemInvoice : BaseInvoice
    {
        [DBFieldProperty(ColumnName = "ItemInvoice_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid ItemInvoice_UID { get; set; }

        /// <summary>
        /// Recomputed from ItemInvoice_UID on every read, with no setter and no DataMember.
        /// </summary>
        [DBFieldProperty(ColumnName = "ItemInvoice_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal ItemInvoice_ID { get { return JSON.GUIDToLongIntHash(ItemInvoice_UID); } }

        [DBFieldProperty(ColumnName = "PromisedDate", ColumnType = "DATETIME")]
        [DataMember(Name = "PromisedDate", IsRequired = false)]
        public DateTime PromisedDate { get; set; }

        [DBFieldProperty(ColumnName = "ShipToAddress", ColumnType = "CHAR(255)")]
        [DataMember(Name = "ShipToAddress")]
        public string ShipToAddress { get; set; }

        /// <summary>
        /// Each ItemInvoiceLine row is tied back here by pairing its ItemInvoice_UID column with
        /// this header's ItemInvoice_UID. The list is null when the JSON has no Lines entry.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(ItemInvoiceLine), PrimaryKey1 = "ItemInvoice_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "ItemInvoice_UID")]
        [DataMember(Name = "Lines")]
        public List<ItemInvoiceLine> Lines { get; set; }

        [DBFieldProperty(ColumnName = "Freight", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "Freight", IsRequired = false)]
        public decimal Freight { get; set; }

        /// <summary>
        /// The freight tax code link becomes the single FreightTaxCode_ID column through its ID
        /// member.
        /// </summary>
        [DBFieldProperty(ColumnName = "FreightTaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "FreightTaxCode")]
        public TaxCodeLink FreightTaxCode_UID { get; set; }

        [DBFieldProperty(ColumnName = "ShippingMethod", ColumnType = "CHAR(255)")]
        [DataMember(Name = "ShippingMethod")]
        public string ShippingMethod { get; set; }

        [DBFieldProperty(ColumnName = "Comment", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        [DBFieldProperty(ColumnName = "InvoiceDeliveryStatus", ColumnType = "CHAR(20)")]
        [DataMember(Name = "InvoiceDeliveryStatus")]
        public string InvoiceDeliveryStatus { get; set; }

        /// <summary>
        /// Uses the same InvoiceTerms table and Terms_UID key as the other invoice kinds, but takes
        /// the key value from ItemInvoice_UID.
        /// </summary>
        [DataMember(Name = "Terms")]
        [DBSecondaryTableProperty(Type = typeof(Terms), TableName = "InvoiceTerms", PrimaryKey1 = "Terms_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "ItemInvoice_UID")]
        public Terms Terms_UID { get; set; }
    }

    /// <summary>
    /// One item line, stored in ItemInvoiceLine. The fields every invoice line shares come from
    /// BaseInvoiceLine.
    /// </summary>
    [DBTableProperty(TableName = "ItemInvoiceLine", IncludeInExtract = true)]
    public class ItemInvoiceLine : BaseInvoiceLine
    {
        /// <summary>
        /// No DataMember: this header key is not part of the line JSON and is only named by the
        /// header's Lines mapping.
        /// </summary>
        [DBFieldProperty(ColumnName = "ItemInvoice_UID", ColumnType = "GUID")]
        public Guid ItemInvoice_UID { get; set; }

        /// <summary>
        /// Same derived value as the header's ItemInvoice_ID, since it is computed from the same
        /// UID through the same call.
        /// </summary>
        [DBFieldProperty(ColumnName = "ItemInvoice_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal ItemInvoice_ID { get { return JSON.GUIDToLongIntHash(ItemInvoice_UID); } }

        /// <summary>
        /// DECIMAL(18,6) keeps six places after the point, so a quantity of 2.5 is stored as
        /// 2.500000. The value is 0 when absent.
        /// </summary>
        [DBFieldProperty(ColumnName = "ShipQuantity", ColumnType = "DECIMAL(18,6)")]
        [DataMember(Name = "ShipQuantity", IsRequired = false)]
        public decimal ShipQuantity { get; set; }

        /// <summary>
        /// UnitPrice uses the same six-place scale as ShipQuantity, finer than the two places of
        /// the header amounts.
        /// </summary>
        [DBFieldProperty(ColumnName = "UnitPrice", ColumnType = "DECIMAL(18,6)")]
        [DataMember(Name = "UnitPrice", IsRequired = false)]
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// The column holds five digits with two after the point, so values run up to 999.99, and
        /// 12.5 is stored as 12.50.
        /// </summary>
        [DBFieldProperty(ColumnName = "DiscountPercent", ColumnType = "DECIMAL(5,2)")]
        [DataMember(Name = "DiscountPercent", IsRequired = false)]
        public double DiscountPercent { get; set; }

        [DBFieldProperty(ColumnName = "CostOfGoodsSold", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "CostOfGoodsSold", IsRequired = false)]
        public decimal CostOfGoodsSold { get; set; }

        /// <summary>
        /// The item link collapses to one Item_ID column through its ID member.
        /// </summary>
        [DBFieldProperty(ColumnName = "Item_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Item")]
        public ItemLink Item_UID { get; set; }
    }


    /// <summary>
    /// Paged wrapper for miscellaneous invoices, shaped like ItemInvoices.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MiscellaneousInvoices
    {
        /// <summary>
        /// This is a list of all the Miscellaneous Invoices.
        /// </summary>
        [DataMember(Name = "Items")]
        public List<MiscellaneousInvoice> Items;

        //--------------------------------------------------------------------

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        //--------------------------------------------------------------------

        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// Header of a miscellaneous invoice. Apart from BaseInvoice's fields, it adds only its UID,
    /// its lines and its terms.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "MiscellaneousInvoice", APIName = "Sale/Invoice/Miscellaneous", IncludeInExtract = true, PrimaryKey1 = "MiscellaneousInvoice_UID", ParentContainer = typeof(MiscellaneousInvoices))]
    public class MiscellaneousInvoice : BaseInvoice
    {
        [DBFieldProperty(ColumnName = "MiscellaneousInvoice_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid MiscellaneousInvoice_UID { get; set; }

        /// <summary>
        /// Derived on read from MiscellaneousInvoice_UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "MiscellaneousInvoice_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal MiscellaneousInvoice_ID { get { return JSON.GUIDToLongIntHash(MiscellaneousInvoice_UID); } }

        /// <summary>
        /// The lines join back through MiscellaneousInvoice_UID on both sides. The list is null
        /// when the JSON omits Lines.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(MiscellaneousInvoiceLine), PrimaryKey1 = "MiscellaneousInvoice_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "MiscellaneousInvoice_UID")]
        [DataMember(Name = "Lines")]
        public List<MiscellaneousInvoiceLine> Lines { get; set; }

        /// <summary>
        /// Terms go to InvoiceTerms, with the key value taken from MiscellaneousInvoice_UID.
        /// </summary>
        [DataMember(Name = "Terms")]
        [DBSecondaryTableProperty(Type = typeof(Terms), TableName = "InvoiceTerms", PrimaryKey1 = "Terms_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "MiscellaneousInvoice_UID")]
        public Terms Terms_UID { get; set; }
    }

    /// <summary>
    /// A miscellaneous line is posted to a ledger account rather than tied to an inventory item.
    /// </summary>
    [DBTableProperty(TableName = "MiscellaneousInvoiceLine", IncludeInExtract = true)]
    public class MiscellaneousInvoiceLine : BaseInvoiceLine
    {
        /// <summary>
        /// Not read from JSON; this is the column the header's Lines mapping pairs with
        /// MiscellaneousInvoice_UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "MiscellaneousInvoice_UID", ColumnType = "GUID")]
        public Guid MiscellaneousInvoice_UID { get; set; }

        [DBFieldProperty(ColumnName = "MiscellaneousInvoice_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal MiscellaneousInvoice_ID { get { return JSON.GUIDToLongIntHash(MiscellaneousInvoice_UID); } }

        /// <summary>
        /// Each line names its own account, stored as Account_ID through AccountLink's ID member.
        /// </summary>
        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account_UID { get; set; }
    }


    /// <summary>
    /// Paged wrapper for professional invoices, shaped like ItemInvoices.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProfessionalInvoices
    {
        /// <summary>
        /// This is a list of all the Professional Invoices.
        /// </summary>
        [DataMember(Name = "Items")]
        public List<ProfessionalInvoice> Items;

        //--------------------------------------------------------------------

        [DataMember(Name = "NextPageLink")]
        public string NextPageLink;

        //--------------------------------------------------------------------

        [DataMember(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// Header of a professional invoice. Next to BaseInvoice's fields, it adds a promised date, a
    /// comment, a delivery status, lines and terms.
    /// </summary>
    [Serializable]
    [DataContract]
    [DBTableProperty(TableName = "ProfessionalInvoice", APIName = "Sale/Invoice/Professional", IncludeInExtract = true, PrimaryKey1 = "ProfessionalInvoice_UID", ParentContainer = typeof(ProfessionalInvoices))]
    public class ProfessionalInvoice : BaseInvoice
    {
        [DBFieldProperty(ColumnName = "ProfessionalInvoice_UID", ColumnType = "GUID")]
        [DataMember(Name = "UID")]
        public Guid ProfessionalInvoice_UID { get; set; }

        /// <summary>
        /// Derived on read from ProfessionalInvoice_UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "ProfessionalInvoice_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal ProfessionalInvoice_ID { get { return JSON.GUIDToLongIntHash(ProfessionalInvoice_UID); } }

        /// <summary>
        /// Holds DateTime.MinValue when the JSON leaves PromisedDate out.
        /// </summary>
        [DBFieldProperty(ColumnName = "PromisedDate", ColumnType = "DATETIME")]
        [DataMember(Name = "PromisedDate", IsRequired = false)]
        public DateTime PromisedDate { get; set; }

        /// <summary>
        /// The lines join back through ProfessionalInvoice_UID on both sides. The list is null when
        /// the JSON omits Lines.
        /// </summary>
        [DBSecondaryTableProperty(Type = typeof(ProfessionalInvoiceLine), PrimaryKey1 = "ProfessionalInvoice_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "ProfessionalInvoice_UID")]
        [DataMember(Name = "Lines")]
        public List<ProfessionalInvoiceLine> Lines { get; set; }

        [DBFieldProperty(ColumnName = "Comment", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        [DBFieldProperty(ColumnName = "InvoiceDeliveryStatus", ColumnType = "CHAR(20)")]
        [DataMember(Name = "InvoiceDeliveryStatus")]
        public string InvoiceDeliveryStatus { get; set; }

        /// <summary>
        /// Terms go to InvoiceTerms, with the key value taken from ProfessionalInvoice_UID.
        /// </summary>
        [DataMember(Name = "Terms")]
        [DBSecondaryTableProperty(Type = typeof(Terms), TableName = "InvoiceTerms", PrimaryKey1 = "Terms_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "ProfessionalInvoice_UID")]
        public Terms Terms_UID { get; set; }
    }

    /// <summary>
    /// A professional line carries an account and its own date, unlike the item and miscellaneous
    /// lines.
    /// </summary>
    [DBTableProperty(TableName = "ProfessionalInvoiceLine", IncludeInExtract = true)]
    public class ProfessionalInvoiceLine : BaseInvoiceLine
    {
        /// <summary>
        /// Not read from JSON; this is the key column paired with the header's
        /// ProfessionalInvoice_UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "ProfessionalInvoice_UID", ColumnType = "GUID")]
        public Guid ProfessionalInvoice_UID { get; set; }

        /// <summary>
        /// Recomputed from ProfessionalInvoice_UID on every read, so it always matches the header's
        /// value for the same UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "ProfessionalInvoice_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal ProfessionalInvoice_ID { get { return JSON.GUIDToLongIntHash(ProfessionalInvoice_UID); } }

        /// <summary>
        /// The account link becomes the single Account_ID column through its ID member.
        /// </summary>
        [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "Account")]
        public AccountLink Account_UID { get; set; }

        /// <summary>
        /// A per-line date. Like the other optional DateTime fields, it stays DateTime.MinValue
        /// when absent.
        /// </summary>
        [DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME")]
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date { get; set; }
    }
}
