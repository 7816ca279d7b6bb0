/*
 * Describes one general ledger account both as it arrives in JSON and as a row of the Account
 * table. The DataMember names give the JSON keys, and the DBFieldProperty attributes give each
 * column's name and type. Accounts is the parent container for a page of these accounts, and
 * Account_UID is the table key. The parent account and tax code are nested link objects that are
 * stored as ID columns, and the banking details go to a secondary table.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IXLAVO.JSON_Classes.Common;


namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DBTableProperty(TableName = "Account", APIName = "GeneralLedger/Account", IncludeInExtract = true,
    PrimaryKey1 = "Account_UID",  ParentContainer = typeof(Accounts))]
  [DataContract]
  public class Account : BaseTable
  {
    [DBFieldProperty(ColumnName = "Account_UID", ColumnType = "GUID")]
    [DataMember(Name = "UID")]
    public Guid Account_UID { get; set; }

    /// <summary>
    /// Recomputed from Account_UID through JSON.GUIDToLongIntHash on every read. It has no
    /// DataMember, so it becomes a column but is never read from or written to JSON.
    /// </summary>
    [DBFieldProperty(ColumnName = "Account_ID", ColumnType = "DECIMAL(28,0)")]
    public decimal Account_ID { get { return JSON.GUIDToLongIntHash(Account_UID); } }

    [DBFieldProperty(ColumnName = "Name", ColumnType = "CHAR(255)")]
    [DataMember(Name = "Name")]
    public string Name { get; set; }

    [DBFieldProperty(ColumnName = "DisplayID", ColumnType = "CHAR(6)")]
    [DataMember(Name = "DisplayID")]
    public string DisplayID { get; set; }

    [DBFieldProperty(ColumnName = "Classification", ColumnType = "CHAR(15)")]
    [DataMember(Name = "Classification")]
    public string Classification { get; set; }

    [DBFieldProperty(ColumnName = "Type", ColumnType = "CHAR(25)")]
    [DataMember(Name = "Type")]
    public string Type { get; set; }

    [DBFieldProperty(ColumnName = "Number", ColumnType = "CHAR(4)")]
    [DataMember(Name = "Number", IsRequired = false)]
    public int Number { get; set; }

    [DBFieldProperty(ColumnName = "Description", ColumnType = "CHAR(255)")]
    [DataMember(Name = "Description")]
    public string Description { get; set; }

    /// <summary>
    /// The column stores the link's ID member rather than the whole object. AccountLink.ID uses the
    /// same hash of its UID as Account_ID does, so the value matches the parent account's own
    /// Account_ID.
    /// </summary>
    [DBFieldProperty(ColumnName = "ParentAccount_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "ParentAccount")]
    public AccountLink ParentAccount_UID { get; set; }

    [DBFieldProperty(ColumnName = "IsActive", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsActive")]
    public bool IsActive { get; set; }

    /// <summary>
    /// Like ParentAccount_UID, only the tax code link's ID member reaches the column.
    /// </summary>
    [DBFieldProperty(ColumnName = "TaxCode_ID", ColumnType = "DECIMAL(28,0)", ChildColumnName = "ID")]
    [DataMember(Name = "TaxCode")]
    public TaxCodeLink TaxCode_UID { get; set; }

    [DBFieldProperty(ColumnName = "Level", ColumnType = "INTEGER")]
    [DataMember(Name = "Level", IsRequired = false)]
    public int Level { get; set; }

    [DBFieldProperty(ColumnName = "OpeningBalance", ColumnType = "DECIMAL(16,3)")]
    [DataMember(Name = "OpeningBalance", IsRequired = false)]
    public decimal OpeningBalance { get; set; }

    [DBFieldProperty(ColumnName = "CurrentBalance", ColumnType = "DECIMAL(16,3)")]
    [DataMember(Name = "CurrentBalance", IsRequired = false)]
    public decimal CurrentBalance { get; set; }





    /// <summary>
    /// The key of the BankingDetails row, BankingDetails_UID, takes this account's Account_UID.
    /// That ties a single banking details object to each account.
    /// </summary>
    [DBSecondaryTableProperty(Type = typeof(BankingDetails), PrimaryKey1 = "BankingDetails_UID", PrimaryKey1Type = DBSecondaryTablePropertyAttribute.PrimaryKeyValueType.Column, PrimaryKey1Value = "Account_UID")]
    [DataMember(Name = "BankingDetails")]
    public BankingDetails BankingDetails { get; set; }


    [DBFieldProperty(ColumnName = "IsHeader", ColumnType = "BOOLEAN")]
    [DataMember(Name = "IsHeader")]
    public bool IsHeader { get; set; }
  }
}
