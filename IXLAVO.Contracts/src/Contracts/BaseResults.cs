/*
 * Pairs a result list with an optional count that nothing here ties to the list's length.
 */
using System;
using System.Collections.Generic;

namespace IXLAVO.Contracts
{
    public class BaseResults<T>
    {
        public List<T> Results { get; set; }
        public Int32? Count { get; set; }
    }
}
