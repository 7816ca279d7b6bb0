/*
 * Defines serializable records for event-log entries, per-endpoint extract timings, and
 * whole-extract timings, plus a BaseResults container for event-log items. Most fields are
 * nullable so that missing values stay distinct from zero or false, but EventLogItem uses plain
 * int and DateTime fields that fall back to their defaults. System.Nullable<T> and the T? form
 * used elsewhere are the same type.
 */
using System.Runtime.Serialization;

namespace IXLAVO
{
    /// <summary>
    /// Adds nothing to BaseResults closed over EventLogItem, and carries no data-contract attribute
    /// of its own.
    /// </summary>
    public class EventLogItems : Contracts.BaseResults<EventLogItem>
    {

    }

    [System.Runtime.Serialization.DataContractAttribute]
    public class EventLogItem
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public int EventID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string OrganisationID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int Connection_ID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string EventType { get; set; }

        /// <summary>
        /// Non-nullable, so an omitted value becomes DateTime.MinValue rather than null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public System.DateTime Occurred_When { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string EventMessage { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute]
    public class ExtractEndpointPerformance
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public string OrganisationSerialKey { get; set; }

        /// <summary>
        /// CompanyCode is an int here but a long? in CompanyDefinition, so copying a value across
        /// needs an explicit narrowing conversion.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public System.Nullable<int> CompanyCode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public System.Nullable<System.DateTime> StartDate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public System.Nullable<System.DateTime> EndDate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string EndpointName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public System.Nullable<int> NumberOfRows { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public System.Nullable<int> DurationSeconds { get; set; }

        /// <summary>
        /// Null means no outcome is recorded, which is separate from false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public System.Nullable<bool> Successful { get; set; }
    }

    /// <summary>
    /// Timing for one whole extract of a connection, where ExtractEndpointPerformance times each
    /// endpoint separately.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public class ExtractInformation
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public int? ExtractID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string OrganisationID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public int? ConnectionID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public System.Nullable<System.DateTime> StartTime { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public System.Nullable<System.DateTime> EndTime { get; set; }

        /// <summary>
        /// Stored separately from StartTime and EndTime; this type does not compute it from them.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public int? TimeTaken { get; set; }
    }
}
