/*
 * Page wrapper for a JSON list of AccountRegister items. It has the same Items, NextPageLink and
 * optional Count members as Accounts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IXLAVO.JSON_Classes.Common;

namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DataContract]


  public class AccountsRegister
  {
    [DataMember(Name = "Items")]
    public List<AccountRegister> Items;

    [DataMember(Name = "NextPageLink")]
    public string NextPageLink;

    [DataMember(Name = "Count", IsRequired = false)]
    public int Count;
  }
}
