/*
 * Page wrapper for the Account list, named as Account's ParentContainer. Count is optional and
 * stays 0 when the JSON leaves it out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.General_Ledger
{
  [Serializable]
  [DataContract]


  public class Accounts
  {
    [DataMember(Name = "Items")]
    public List<Account> Items;

    [DataMember(Name = "NextPageLink")]
    public string NextPageLink;

    [DataMember(Name = "Count", IsRequired = false)]
    public int Count;
  }
}
