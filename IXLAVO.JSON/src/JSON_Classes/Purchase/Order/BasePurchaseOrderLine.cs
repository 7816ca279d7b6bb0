/*
 * Empty abstract layer over BaseBillLine that gives item and miscellaneous order lines a shared
 * type.
 */
using System;
using IXLAVO.JSON_Classes.Common;
using IXLAVO.JSON_Classes.General_Ledger;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.Purchase.Order
{
    [Serializable]
    [DataContract]
    public abstract class BasePurchaseOrderLine : BaseBillLine
    {
    }

}
