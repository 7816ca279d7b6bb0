/*
 * Checks that InsertCustomLists copies a company file's system custom lists into connection_values
 * of a system database reached by DSN. Each test makes a fresh folder with a SQLite company file
 * and a SQLite system database, runs the copy, then reads connection_values back in row order.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using Xunit;

namespace IXLAVO.Tests
{
    /// <summary>
    /// AccountRight custom lists: the company file is read through the provider name
    /// System.Data.SqlServerCe.3.5 (Mono.Data.Sqlite registered under it by the tests' App.config)
    /// and the lists are written through an ODBC DSN of the SQLite ODBC driver, given in a user
    /// DSN file that ODBCINI names.
    /// </summary>
    public class AccountRightTests
    {
        /// <summary>
        /// Section name of the odbc.ini that SystemDatabase writes and the DSN handed to
        /// InsertCustomLists; the two must match for the system database to be found.
        /// </summary>
        const string SystemDSN = "IXLAVOSystem";

        static string CompanyFile(string folder, params string[] lists)
        {
            List<string> statements = new List<string> { "CREATE TABLE CustomList(ListType INTEGER, ListIndex INTEGER, ListName TEXT, IsSystem INTEGER)" };
            foreach (string list in lists)
            {
                // Each list is a raw SQL value tuple in the order ListType, ListIndex, ListName,
                // IsSystem, pasted into an INSERT, so text brings its own quotes, e.g. "1, 0,
                // 'Colour', 1".
                statements.Add("INSERT INTO CustomList(ListType, ListIndex, ListName, IsSystem) VALUES(" + list + ")");
            }
            return TestSupport.CreateCompanyFile(Path.Combine(folder, "company.myox"), statements.ToArray());
        }

        static string SystemDatabase(string folder)
        {
            string file = TestSupport.CreateCompanyFile(Path.Combine(folder, "system.db"),
                "CREATE TABLE connection_values(connection_id INTEGER, field_name TEXT, field_value TEXT)");
            string ini = Path.Combine(folder, "odbc.ini");
            File.WriteAllText(ini, String.Format("[{0}]\nDriver=SQLite3\nDatabase={1}\n", SystemDSN, file));
            // ODBCINI is set for the whole process and never restored here, so the DSN stays
            // defined for later tests in the same run.
            Environment.SetEnvironmentVariable("ODBCINI", ini);
            return file;
        }

        static List<string> ConnectionValues(string file)
        {
            List<string> rows = new List<string>();
            // Reads through a driver connection string rather than the DSN, ordered by rowid so
            // the list follows insertion order; each row reads "id name value".
            using (OdbcConnection connection = new OdbcConnection("Driver={SQLite3};Database=" + file))
            using (OdbcCommand command = new OdbcCommand("SELECT connection_id, field_name, field_value FROM connection_values ORDER BY rowid", connection))
            {
                connection.Open();
                using (OdbcDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(String.Format("{0} {1} {2}", reader.GetValue(0), reader.GetString(1), reader.GetString(2)));
                    }
                }
            }
            return rows;
        }

        [Fact]
        public void InsertCustomListsCopiesTheSystemListsOfTheCompanyFile()
        {
            string folder = TestSupport.NewFolder();
            string companyFile = CompanyFile(folder, "2, 1, 'Region ', 1", "1, 0, 'Colour', 1", "2, 0, 'Sector', 1", "3, 0, 'Own list', 0");
            string systemDB = SystemDatabase(folder);

            AccountRight.InsertCustomLists(SystemDSN, companyFile, 7);

            // The IsSystem 0 list is absent; type 2 becomes CustomerList and type 1 ItemList,
            // numbered ListIndex + 1, so Sector (index 0) is CustomerList1 and Region (index 1)
            // CustomerList2; the trailing space of 'Region ' is gone and every row carries id 7.
            Assert.Equal(new[] { "7 CustomerList1 Sector", "7 CustomerList2 Region", "7 ItemList1 Colour" }, ConnectionValues(systemDB));
        }

        [Fact]
        public void ListOfUnknownTypeFailsBeforeAnythingIsWritten()
        {
            string folder = TestSupport.NewFolder();
            string companyFile = CompanyFile(folder, "1, 0, 'Colour', 1", "9, 0, 'Unknown', 1");
            string systemDB = SystemDatabase(folder);

            // Colour is valid and comes first in the company file, yet the empty table afterwards
            // shows that list type 9 must be rejected before any row is written.
            Assert.ThrowsAny<Exception>(() => AccountRight.InsertCustomLists(SystemDSN, companyFile, 7));
            Assert.Empty(ConnectionValues(systemDB));
        }
    }
}
