/*
 * Data contract for the chargeable details nested inside an Activity, mapped to its own
 * ChargeableDetails table keyed by ChargeableDetails_UID. Its DBTableProperty has no APIName or
 * ParentContainer, and the type is reached from Activity through a secondary-table attribute.
 */
using System;
using System.Runtime.Serialization;
using IXLAVO.JSON_Classes.General_Ledger;
using IXLAVO.JSON_Classes.Common;

namespace IXLAVO.JSON_Classes.TimeBilling
{
    [DataContract()]
    [Serializable()]
    [DBTableProperty(TableName = "ChargeableDetails", IncludeInExtract = true, PrimaryKey1 = "ChargeableDetails_UID")]
    public class ChargeableDetails
    {
        /// <summary>
        /// Has no DataMember, so JSON never fills it; it holds Guid.Empty until some code assigns
        /// it. Activity's secondary-table attribute pairs it with TimeBilling_UID.
        /// </summary>
        [DBFieldProperty(ColumnName = "ChargeableDetails_UID", ColumnType = "GUID")]
        public Guid ChargeableDetails_UID { get; set; }
        /// <summary>
        /// Recomputed from ChargeableDetails_UID on every get and not read from JSON.
        /// </summary>
        [DBFieldProperty(ColumnName = "ChargeableDetails_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal ChargeableDetails_ID
        {
            get
            {
                return JSON.GUIDToLongIntHash(ChargeableDetails_UID);
            }
        }
        [DBFieldProperty(ColumnName = "UseDescriptionOnSales", ColumnType = "BOOLEAN")]
        [DataMember(Name = "UseDescriptionOnSales", IsRequired = false)]
        public bool UseDescriptionOnSales { get; set; }
        [DBFieldProperty(ColumnName = "IncomeAccount_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "IncomeAccount")]
        public AccountLink IncomeAccount { get; set; }
        [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
        [DataMember(Name = "TaxCode")]
        public TaxCodeLink TaxCode_UID { get; set; }
        [DBFieldProperty(ColumnName = "Rate", ColumnType = "CHAR(255)")]
        [DataMember(Name = "Rate")]
        public string Rate { get; set; }
        /// <summary>
        /// Defaults to 0 when the key is absent.
        /// </summary>
        [DBFieldProperty(ColumnName = "ActivityRateExcludingTax", ColumnType = "DECIMAL(13,2)")]
        [DataMember(Name = "ActivityRateExcludingTax", IsRequired = false)]
        public decimal ActivityRateExcludingTax { get; set; }
    }
}
