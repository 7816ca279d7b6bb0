/*
 * Describes tax codes read from the GeneralLedger/TaxCode API, plus the small link object used to
 * refer to one. TaxCodes is the page container. Each TaxCode becomes a TaxCode row keyed on
 * TaxCode_UID, with a decimal TaxCode_ID hashed from that UID. Its five account links and one
 * supplier link are stored by GUID: ChildColumnName "UID" names the link member that fills each
 * *_UID column, whereas JournalTransactionLine stores its account as a hashed ID. TaxCodeLink
 * carries a UID, a computed ID, a Code and a URI.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Windows.Forms;
using IXLAVO;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.Contact;

namespace IXLAVO.JSON_Classes.General_Ledger
{
    /// <remarks/>
    [Serializable()]
    [DataContractAttribute]
    public class TaxCodes
    {
        /// <remarks/>
        [DataMemberAttribute(Name = "Items")]
        public List<TaxCode> Items;
        /// <remarks/>
        [DataMemberAttribute(Name = "NextPageLink")]
        public string NextPageLink;
        /// <remarks/>
        [DataMemberAttribute(Name = "Count", IsRequired = false)]
        public int Count;
    }

    /// <summary>
    /// The column types allow three characters for Code and thirty for Description. Rate is
    /// DECIMAL(8,4), which leaves four digits before the point and four after, so 10.0000 fits but
    /// 12345.5 does not. LuxuryCarTaxThreshold is optional and reads as 0 when it is missing from
    /// the JSON.
    /// </summary>
    [Serializable()]
    [DataContractAttribute]
    [DBTableProperty(TableName = "TaxCode", APIName = "GeneralLedger/TaxCode", IncludeInExtract = true, PrimaryKey1 = "TaxCode_UID", ParentContainer = typeof(TaxCodes))]
    public class TaxCode : BaseTable
    {
        /// <remarks/>
        [DBFieldProperty(ColumnName = "TaxCode_UID", ColumnType = "GUID")]
        [DataMemberAttribute(Name = "UID")]
        public Guid TaxCode_UID { get; set; }
        /// <summary>
        /// Has no DataMember and no setter, so it is not read from JSON, and each read rehashes
        /// TaxCode_UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal TaxCode_ID
        {
            get { return JSON.GUIDToLongIntHash(TaxCode_UID);}
        }
         /// <remarks/>
        [DBFieldProperty(ColumnName = "Code", ColumnType = "CHAR(3)")]
        [DataMemberAttribute(Name = "Code")]
        public string Code { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Description", ColumnType = "CHAR(30)")]
        [DataMemberAttribute(Name = "Description")]
        public string Description { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Type", ColumnType = "CHAR(20)")]
        [DataMemberAttribute(Name = "Type")]
        public string Type { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Rate", ColumnType = "DECIMAL(8,4)")]
        [DataMemberAttribute(Name = "Rate")]
        public decimal Rate { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "TaxCollectedAccount_UID", ColumnType = "GUID", ChildColumnName = "UID")]
        [DataMemberAttribute(Name = "TaxCollectedAccount")]
        public AccountLink TaxCollectedAccount_UID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "TaxPaidAccount_UID", ColumnType = "GUID", ChildColumnName = "UID")]
        [DataMemberAttribute(Name = "TaxPaidAccount")]
        public AccountLink TaxPaidAccount_UID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "WithholdingCreditAccount_UID", ColumnType = "GUID", ChildColumnName = "UID")]
        [DataMemberAttribute(Name = "WithholdingCreditAccount")]
        public AccountLink WithholdingCreditAccount_UID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "WithholdingPayableAccount_UID", ColumnType = "GUID", ChildColumnName = "UID")]
        [DataMemberAttribute(Name = "WithholdingPayableAccount")]
        public AccountLink WithholdingPayableAccount_UID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "ImportDutyPayableAccount_UID", ColumnType = "GUID", ChildColumnName = "UID")]
        [DataMemberAttribute(Name = "ImportDutyPayableAccount")]
        public AccountLink ImportDutyPayableAccount_UID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "LinkedSupplier_UID", ColumnType = "GUID", ChildColumnName = "UID")]
        [DataMemberAttribute(Name = "LinkedSupplier")]
        public SupplierLink LinkedSupplier_UID { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "LuxuryCarTaxThreshold", ColumnType = "DECIMAL(18,6)")]
        [DataMemberAttribute(Name = "LuxuryCarTaxThreshold", IsRequired = false)]
        public decimal LuxuryCarTaxThreshold { get; set; }
    }


    /// <remarks/>
    [Serializable()]
    [DataContractAttribute]
    public class TaxCodeLink
    {
        /// <remarks/>
        [DBFieldProperty(ColumnName = "UID", ColumnType = "GUID")]
        [DataMemberAttribute(Name = "UID")]
        public Guid UID { get; set; }
        /// <remarks/>
            public decimal ID
            {
            // TaxCodeLink.ID has neither DBFieldProperty nor DataMember, so it is neither a column
            // nor a JSON member; it is only the hash of UID, computed on read. URI, by contrast,
            // is read from JSON but marked IncludeColumn = false.
            get { return JSON.GUIDToLongIntHash(UID);}
        }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "Code", ColumnType = "CHAR(3)")]
        [DataMemberAttribute(Name = "Code")]
        public string Code { get; set; }
        /// <remarks/>
        [DBFieldProperty(ColumnName = "URI", ColumnType = "CHAR(255)", IncludeColumn = false)]
        [DataMemberAttribute(Name = "URI")]
        public string URI { get; set; }
    }
}
