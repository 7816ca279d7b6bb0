/*
 * Describes a country's financial-year defaults, currency and display flag for serialization, and
 * labels it by its code.
 */
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [System.Runtime.Serialization.DataContractAttribute]
    [Serializable]
    public class CountryDefinition
    {
        /// <summary>
        /// Gets or sets the Country Code.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public string CountryCode { get; set; }

        /// <summary>
        /// Gets or sets the name of the of the Country.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public string CountryName { get; set; }

        /// <summary>
        /// Nullable int; this type applies no range check, so null and out-of-range values pass
        /// through unchanged.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public int? DefaultMonthStart { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? YearOffSet { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? TemplateID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string CurrencyCode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string CurrencySymbol { get; set; }

        /// <summary>
        /// bool?, so a payload without it is null, which is neither true nor false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool? DisplayInIR { get; set; }

        /// <summary>
        /// Shows the code, not CountryName, as the label; it is null if CountryCode is unset.
        /// </summary>
        public override string ToString()
        {
            return this.CountryCode;
        }
    }
}
