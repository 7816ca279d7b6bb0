// Stand-in for the IRDB library's in-memory table (not served): wraps a DataTable for
// InMemoryDatabase.add.
using System.Data;

namespace irdb
{
    /// <summary>
    /// A named table of an InMemoryDatabase.
    /// </summary>
    public class InMemoryTable
    {
        internal DataTable Table { get; private set; }

        /// <summary>
        /// Wraps the table. Every caller passes true for flag, whose meaning the callers do not
        /// show; the stand-in ignores it.
        /// </summary>
        public InMemoryTable(string name, DataTable dt, bool flag)
        {
            Table = dt;
        }
    }
}
