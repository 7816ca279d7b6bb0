// Stand-in for the IRDB library's database host (not served): only the switch irdbImport sets.
namespace irdb
{
    /// <summary>
    /// Host settings of the IRDB library.
    /// </summary>
    public static class InMemoryDBHost
    {
        /// <summary>
        /// Switch set by the importer. Tables of the stand-in always take the shape of their
        /// query, so it changes nothing.
        /// </summary>
        public static bool EnableDynamicTables;
    }
}
