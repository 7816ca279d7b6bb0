/*
 * Sets two irdb static flags, then passes the command-line arguments unchanged to
 * irdb.import.Program.Main.
 */
using irdb;
using System.Data.OleDb;

namespace irdbImport
{
    public class Program
    {
        static void Main(string[] args)
        {
            InMemoryDBHost.EnableDynamicTables = true;
            InMemoryDatabase.defaultQueriesToNoCache = true;
            irdb.import.Program.Main(args);
        }
    }
}
