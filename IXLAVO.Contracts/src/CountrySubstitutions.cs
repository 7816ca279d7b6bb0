/*
 * Holds a list of rules that pair a country regular-expression pattern with a replacement country.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class CountrySubstitutions
    {
        /// <summary>
        /// Not initialised here, so it is null unless a caller or the payload supplies it.
        /// </summary>
        [DataMember]
        public List<CountrySubstitution> Substitutions { get; set; }
    }


    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public class CountrySubstitution
    {
        [DataMember]
        public string CountryRegex { get; set; }

        [DataMember]
        public string ReplacementCountry { get; set; }
    }

}
