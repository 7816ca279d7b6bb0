/*
 * Describes jobs for the GeneralLedger/Job, JobBudget and JobRegister contracts; each contract has
 * a page container holding Items, NextPageLink and Count. Job rows point to other jobs and to
 * customers through link objects. JobLink is what Job, JobRegister and journal lines use to
 * reference a job by UID. JobBudget carries a nested list of JobBudgetDetail rows, which the
 * secondary table attribute sends to a separate JobBudgets table keyed by the job's ID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DataContract]
  public class Jobs
  {
    [DataMember(Name = "Items")]
    public List<Job> Items;

    [DataMember(Name = "NextPageLink")]
    public string NextPageLink;

    [DataMember(Name = "Count", IsRequired = false)]
    public int Count = 0;
  }

  [Serializable]
  [DBTableProperty(TableName = "Job",
                   APIName = "GeneralLedger/Job", IncludeInExtract = true, PrimaryKey1 = "Job_UID", ParentContainer = typeof(Jobs))]
  [DataContract]
  public class Job : Common.BaseTable
  {
    [DBFieldProperty(ColumnName = "Job_UID", ColumnType = "GUID")]
    [DataMember(Name = "UID")]
    public Guid Job_UID { get; set; }

    /// <summary>
    /// Computed from Job_UID on every read and never serialized. The same job therefore yields the
    /// same value here, in JobLink.ID and in JobBudget.Job_ID.
    /// </summary>
    [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal Job_ID
    {
      get
      {
        return JSON.GUIDToLongIntHash(Job_UID);
      }
    }


    [DBFieldProperty(ColumnName = "Number", ColumnType = "CHAR(15)")]
    [DataMember(Name = "Number")]
    public string Number { get; set; }


    [DBFieldProperty(ColumnName = "IsHeader", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsHeader")]
    public bool IsHeader { get; set; }


    [DBFieldProperty(ColumnName = "Name", ColumnType = "CHAR(255)")]
    [DataMember(Name = "Name")]
    public string Name { get; set; }


    [DBFieldProperty(ColumnName = "Description", ColumnType = "CHAR(255)")]
    [DataMember(Name = "Description")]
    public string Description { get; set; }


    /// <summary>
    /// ParentJob_ID is taken from the nested JobLink's ID member. A job whose JSON has no ParentJob
    /// leaves this property null.
    /// </summary>
    [DBFieldProperty(ColumnName = "ParentJob_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "ParentJob")]
    public JobLink ParentJob_UID { get; set; }


    [DBFieldProperty(ColumnName = "LinkedCustomer_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "LinkedCustomer")]
    public Contact.CustomerLink LinkedCustomer_UID { get; set; }


    /// <summary>
    /// DECIMAL(9,6) allows three digits before the point and six after, so values up to 999.999999
    /// fit, for example 100.000000 or 37.5.
    /// </summary>
    [DBFieldProperty(ColumnName = "PercentComplete", ColumnType = "DECIMAL(9,6)")]
    [DataMember(Name = "PercentComplete")]
    public decimal PercentComplete { get; set; }


    [DBFieldProperty(ColumnName = "StartDate", ColumnType = "DATETIME")]
    [DataMember(Name = "StartDate", IsRequired = false)]
    public DateTime StartDate { get; set; }


    [DBFieldProperty(ColumnName = "FinishDate", ColumnType = "DATETIME")]
    [DataMember(Name = "FinishDate", IsRequired = false)]
    public DateTime FinishDate { get; set; }


    [DBFieldProperty(ColumnName = "Contact", ColumnType = "CHAR(255)")]
    [DataMember(Name = "Contact")]
    public string Contact { get; set; }


    [DBFieldProperty(ColumnName = "Manager", ColumnType = "CHAR(255)")]
    [DataMember(Name = "Manager")]
    public string Manager { get; set; }


    [DBFieldProperty(ColumnName = "IsActive", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsActive")]
    public bool IsActive { get; set; }


    /// <summary>
    /// The property is named TrackReimbursables, while both the JSON key and the column are
    /// TraceReimbursables. The DataMember and column names, not the property name, decide the
    /// mapping.
    /// </summary>
    [DBFieldProperty(ColumnName = "TraceReimbursables", ColumnType = "BOOLEAN")]
    [DataMember(Name = "TraceReimbursables")]
    public bool TrackReimbursables { get; set; }
  }


  /// <summary>
  /// Reference to a job as embedded in other records. ID hashes the UID the same way Job_ID does,
  /// so link-fed columns match the Job table's Job_ID.
  /// </summary>
  public class JobLink
  {
    [DataMember(Name = "UID")]
    public Guid UID { get; set; }

    public decimal ID
    {
      get
      {
        return JSON.GUIDToLongIntHash(UID);
      }
    }

    [DataMember(Name = "Number")]
    public string Number { get; set; }

    [DataMember(Name = "Name")]
    public string Name { get; set; }

    [DataMember(Name = "URI")]
    public string URI { get; set; }
  }


  [Serializable]
  [DataContract]
  public class JobBudgets
  {
    [DataMember(Name = "Items")]
    public List<JobBudget> Items;

    [DataMember(Name = "NextPageLink")]
    public string NextPageLink;

    [DataMember(Name = "Count", IsRequired = false)]
    public int Count = 0;
  }


  /// <summary>
  /// Budgets for one job, keyed by Job_UID. The Budgets list is not a column of this table; its
  /// entries become JobBudgetDetail rows.
  /// </summary>
  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "JobBudget",
                   APIName = "GeneralLedger/JobBudget", IncludeInExtract = true, PrimaryKey1 = "Job_UID", ParentContainer = typeof(JobBudgets), DropAfterExtract = true)]
  public class JobBudget
  {
    [DBFieldProperty(ColumnName = "Job_UID", ColumnType = "GUID")]
    [DataMember(Name = "UID")]
    public Guid Job_UID { get; set; }

    [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal Job_ID
    {
      get
      {
        return JSON.GUIDToLongIntHash(Job_UID);
      }
    }

    /// <summary>
    /// The attribute ties each JobBudgetDetail to this parent by naming Job_ID as the key column on
    /// both sides. That is why the detail class has a settable Job_ID with no DataMember.
    /// </summary>
    [DBSecondaryTableProperty(Type = typeof(JobBudgetDetail), PrimaryKey1 = "Job_ID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Job_ID")]
    [DataMember(Name = "Budgets")]
    public List<JobBudgetDetail> Budgets { get; set; }
  }

  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "JobBudgets", IncludeInExtract = true)]
  public class JobBudgetDetail
  {
    /// <summary>
    /// AUTONUMBER with no DataMember: the value is not in the JSON and is left for the table to
    /// assign.
    /// </summary>
    [DBFieldProperty(ColumnName = "BudgetID", ColumnType = "AUTONUMBER")]
    public int BudgetID { get; set; }

    [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal Job_ID { get; set; }

    /// <summary>
    /// Account_ID is filled from the ID member of the embedded AccountLink.
    /// </summary>
    [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "Account")]
    public AccountLink Account_UID { get; set; }

    /// <summary>
    /// DECIMAL(16,3) has room for three decimal places and up to 13 integer digits.
    /// </summary>
    [DBFieldProperty(ColumnName = "Amount", ColumnType = "DECIMAL(16,3)")]
    [DataMember(Name = "Amount")]
    public decimal Amount { get; set; }
  }

  [Serializable]
  [DataContract]
  public class JobsRegister
  {
    [DataMember(Name = "Items")]
    public List<JobRegister> Items;

    [DataMember(Name = "NextPageLink")]
    public string NextPageLink;

    [DataMember(Name = "Count", IsRequired = false)]
    public int Count = 0;
  }

  [Serializable]
  [DataContract]
  [DBTableProperty(TableName = "JobRegister",
                              APIName = "GeneralLedger/JobRegister", IncludeInExtract = true, PrimaryKey1 = "JobRegister_UID", ParentContainer = typeof(JobsRegister))]
  public class JobRegister : Common.BaseTable
  {
    [DBFieldProperty(ColumnName = "JobRegister_UID", ColumnType = "GUID")]
    [DataMember(Name = "UID")]
    public Guid JobRegister_UID { get; set; }

    [DBFieldProperty(ColumnName = "JobRegister_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal JobRegister_ID
    {
      get
      {
        return JSON.GUIDToLongIntHash(JobRegister_UID);
      }
    }


    /// <summary>
    /// Job and account are both nested link objects, and each column takes the ID member of its
    /// link. A row with no Job in the JSON leaves Job_UID null.
    /// </summary>
    [DBFieldProperty(ColumnName = "Job_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "Job")]
    public JobLink Job_UID { get; set; }


    [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "Account")]
    public AccountLink Account_UID { get; set; }


    [DBFieldProperty(ColumnName = "Year", ColumnType = "INTEGER")]
    [DataMember(Name = "Year", IsRequired = false)]
    public int Year { get; set; }


    [DBFieldProperty(ColumnName = "Month", ColumnType = "INTEGER")]
    [DataMember(Name = "Month", IsRequired = false)]
    public int Month { get; set; }


    [DBFieldProperty(ColumnName = "Activity", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "Activity", IsRequired = false)]
    public decimal Activity { get; set; }


    [DBFieldProperty(ColumnName = "YearEndActivity", ColumnType = "DECIMAL(18,6)")]
    [DataMember(Name = "YearEndActivity", IsRequired = false)]
    public decimal YearEndActivity { get; set; }
  }
}
