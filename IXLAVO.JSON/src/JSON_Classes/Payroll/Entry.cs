/*
 * Maps payroll JSON onto extract tables. Timesheets hold lines, each line holds entries, and
 * payroll categories arrive as their own paged list. Every class opts in to Newtonsoft
 * serialization, so only members with JsonProperty are read or written. GUIDs without one, such as
 * Employee_UID on Entry and TimesheetLines, stay at their default until code assigns them. Each
 * *_ID column is recomputed from its GUID whenever it is read. Secondary-table attributes name a
 * parent member as the source of a child row's key, so that member must hold a value when child
 * rows are produced.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using IXLAVO.JSON_Classes.Contact;
using IXLAVO.JSON_Classes.General_Ledger;

namespace IXLAVO.JSON_Classes.Payroll
{
    [DBTableProperty(TableName = "PayrollEntry", IncludeInExtract = true), JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class Entry
	{
        /// <summary>
        /// Has no JsonProperty, so deserializing never sets it; the key has to be copied in by
        /// code.
        /// </summary>
        [DBFieldProperty(ColumnName = "Employee_UID", ColumnType = "GUID")]
        public Guid Employee_UID { get; set; }

        [DBFieldProperty(ColumnName = "Employee_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Employee_ID { get { return JSON.GUIDToLongIntHash(Employee_UID); } }

        [DBFieldProperty(ColumnName = "Job_UID", ColumnType = "GUID")]
        public Guid Job_UID { get; set; }

        [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Job_ID { get { return JSON.GUIDToLongIntHash(Job_UID); } }

		[DBFieldProperty(ColumnName = "Entry_UID", ColumnType = "GUID"), JsonProperty(PropertyName = "UID")]
		public Guid Entry_UID { get; set; }

        [DBFieldProperty(ColumnName = "Entry_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Entry_ID { get { return JSON.GUIDToLongIntHash(Entry_UID); } }

		/// <summary>
		/// With NullValueHandling.Ignore, a JSON null for these value-type members is skipped
		/// instead of failing the read. The property keeps its default: DateTime.MinValue, 0 or
		/// false.
		/// </summary>
		[DBFieldProperty(ColumnName = "Date", ColumnType = "DATETIME"), JsonProperty(PropertyName = "Date", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime Date { get; set; }

        [DBFieldProperty(ColumnName = "Hours", ColumnType = "DECIMAL(13,2)"), JsonProperty(PropertyName = "Hours", NullValueHandling = NullValueHandling.Ignore)]
		public decimal Hours { get; set; }

        /// <summary>
        /// Held as bool in memory but declared as a CHAR(1) column; the conversion between the two
        /// is not done in this class.
        /// </summary>
        [DBFieldProperty(ColumnName = "Processed", ColumnType = "CHAR(1)"), JsonProperty(PropertyName = "Processed", NullValueHandling = NullValueHandling.Ignore)]
		public bool Processed { get; set; }
	}

    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class PayrollCategories
    {
        [JsonProperty(PropertyName = "Items")]
        public List<PayrollCategory> Items;

        [JsonProperty(PropertyName = "NextPageLink")]
        public string NextPageLink;

        /// <summary>
        /// Count is a non-nullable int, so Ignore only stops a JSON null from failing the read, and
        /// Count then stays 0.
        /// </summary>
        [JsonProperty(PropertyName = "Count", NullValueHandling = NullValueHandling.Ignore)]
        public int Count;
    }

	/// <summary>
	/// Registered as its own extract table, fed from the Payroll/PayrollCategory API with
	/// PayrollCategories as the page container. The same class is also embedded in TimesheetLines,
	/// where it fills that row's PayrollCategory_ID column.
	/// </summary>
	[DBTableProperty(TableName = "PayrollCategory", APIName = "Payroll/PayrollCategory", IncludeInExtract = true, PrimaryKey1 = "PayrollCategory_UID", ParentContainer = typeof(PayrollCategories))]
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class PayrollCategory : IXLAVO.JSON_Classes.Common.BaseTable
	{
		[DBFieldProperty(ColumnName = "PayrollCategory_UID", ColumnType = "GUID"), JsonProperty(PropertyName = "UID")]
		public Guid PayrollCategory_UID { get; set; }

		[DBFieldProperty(ColumnName = "PayrollCategory_ID", ColumnType = "DECIMAL(28,0)")]
		public decimal PayrollCategory_ID { get { return JSON.GUIDToLongIntHash(PayrollCategory_UID); } }

		[DBFieldProperty(ColumnName = "Name", ColumnType = "CHAR(30)"), JsonProperty(PropertyName = "Name")]
		public string Name { get; set; }

		[DBFieldProperty(ColumnName = "Type", ColumnType = "CHAR(15)"), JsonProperty(PropertyName = "Type")]
		public string Type { get; set; }
	}

    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class Timesheets
    {
        [JsonProperty(PropertyName = "Items")]
        public List<Timesheet> Items;

        [JsonProperty(PropertyName = "NextPageLink")]
        public string NextPageLink;

        [JsonProperty(PropertyName = "Count", NullValueHandling = NullValueHandling.Ignore)]
        public int Count;
    }

    [DBTableProperty(TableName = "Timesheet", APIName = "Payroll/Timesheet", IncludeInExtract = true, PrimaryKey1 = "UID", ParentContainer = typeof(Timesheets))]
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class Timesheet
    {
		/// <summary>
		/// The whole employee object comes from JSON; the Employee_ID column takes the member that
		/// ChildColumnName names.
		/// </summary>
		[DBFieldProperty(ColumnName = "Employee_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "Employee_ID"), JsonProperty(PropertyName = "Employee")]
		public Employee Employee { get; set; }

		/// <summary>
		/// Excluded as a column; it exists so the Lines mapping can name it as a key source. It
		/// reads through Employee with no null check, so Employee must be set before this is read.
		/// </summary>
		[DBFieldProperty(IncludeColumn = false)]
		public Guid Employee_GUID { get { return Employee.Employee_UID; } }

		[DBFieldProperty(ColumnName = "StartDate", ColumnType = "DATETIME"), JsonProperty(PropertyName = "StartDate", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime StartDate { get; set; }

        [DBFieldProperty(ColumnName = "EndDate", ColumnType = "DATETIME"), JsonProperty(PropertyName = "EndDate", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime EndDate { get; set; }

		/// <summary>
		/// Each line row gets its Employee_UID key from this timesheet's Employee_GUID, not from
		/// any value in the line's own JSON.
		/// </summary>
		[DBSecondaryTableProperty(Type = typeof(TimesheetLines), PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Employee_GUID",
			PrimaryKey1 = "Employee_UID" ), JsonProperty(PropertyName = "Lines")]
		public List<TimesheetLines> Lines { get; set; }
    }

    [DBTableProperty(TableName = "TimesheetLines", IncludeInExtract = true), JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class TimesheetLines
    {
        [DBFieldProperty(ColumnName = "Employee_UID", ColumnType = "GUID")]
        public Guid Employee_UID { get; set; }

        [DBFieldProperty(ColumnName = "Employee_ID", ColumnType = "DECIMAL(28,0)")]
        public decimal Employee_ID { get { return JSON.GUIDToLongIntHash(Employee_UID); } }

        [DBFieldProperty(ColumnName = "PayrollCategory_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "PayrollCategory_ID"), JsonProperty(PropertyName = "PayrollCategory")]
        public PayrollCategory PayrollCategory { get; set; }

        [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID"), JsonProperty(PropertyName = "Job")]
		public JobLink Job { get; set; }

		/// <summary>
		/// Derived rather than assigned, unlike Entry.Job_UID. It reads through Job without a null
		/// check, so a line with no Job cannot produce this column.
		/// </summary>
		[DBFieldProperty(ColumnName = "Job_UID", ColumnType = "GUID")]
		public Guid Job_UID { get { return Job.UID; } }

        [DBFieldProperty(ColumnName = "Activity", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID"), JsonProperty(PropertyName = "Activity")]
		public IXLAVO.JSON_Classes.Sale.ActivityLink Activity { get; set; }
        
        [DBFieldProperty(ColumnName = "Customer_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID"), JsonProperty(PropertyName = "Customer")]
		public CustomerLink Customer_UID { get; set; }

        [DBFieldProperty(ColumnName = "Notes", ColumnType = "CHAR(255)"), JsonProperty(PropertyName = "Notes")]
        public string Notes { get; set; }

		/// <summary>
		/// Entry rows take Employee_UID from this line's Employee_UID column. The second key is
		/// declared with type Value and value "Job_UID" rather than being read from a column.
		/// </summary>
		[DBSecondaryTableProperty(Type = typeof(Entry),
			PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Employee_UID", PrimaryKey1 = "Employee_UID",
			PrimaryKey2Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Value, PrimaryKey2Value = "Job_UID", PrimaryKey2 = "Job_UID" ), JsonProperty(PropertyName = "Entries")]
		public List<Entry> Entries { get; set; }
    }
}
