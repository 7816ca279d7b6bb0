/*
 * Extends the company definition with the outcome of the latest extract, and pairs a company
 * definition with a numbered slot and usage flags.
 */
using IXLAVO;
using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
    /// <summary>
    /// Inherits every CompanyDefinition member along with its constructor, Clone and
    /// GetPropertyValue. MemberwiseClone therefore returns a CompanyInformation carrying these
    /// extra fields too, and GetPropertyValue can read them by name.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public class CompanyInformation : CompanyDefinition
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public string LastExtractStatus { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string HeaderText { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public DateTime? LastSuccessfulExtractDate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? LastScheduleID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? LastExtractTimeSeconds { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string LastExtractTime { get; set; }

    }

    /// <summary>
    /// Slot is a plain int, so it defaults to 0; Company may be null when no definition is attached
    /// to the slot.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public class CompanySlotInformation
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public int Slot { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public CompanyDefinition Company { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool Used { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool DesktopFile { get; set; }
    }
}
