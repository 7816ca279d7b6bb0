// Stand-in for the IRDB library's importer (not served), which irdbImport runs on the
// import (.imp) file that ParseIRDBTemplate writes from a template in irdbTemplates/.
//
// Import file, one statement a line (blank lines and lines starting with # are skipped):
//   CONNECTION <connection>       SQLSERVER|<connection string> opens SqlClient; ODBC|<connection
//                                 string> or a plain connection string opens ODBC
//   OUTPUT <IRDB file>            a relative name is taken from the import file's folder
//   TABLE <name>                  then the SQL of that table on the lines that follow
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace irdb.import
{
    /// <summary>
    /// Runs the queries of an import file over ODBC or SqlClient and saves their results as one
    /// IRDB file.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// args[0] is the import file. Any error goes to stderr with a non-zero exit code, and no
        /// IRDB file is left.
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: irdbImport.exe <import file>");
                Environment.ExitCode = 1;
                return;
            }
            string output = null;
            try
            {
                string importFile = Path.GetFullPath(args[0]);
                string connectionString = null;
                List<KeyValuePair<string, StringBuilder>> queries = new List<KeyValuePair<string, StringBuilder>>();
                foreach (string line in File.ReadAllLines(importFile))
                {
                    if (line.Trim().Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    if (line.StartsWith("CONNECTION "))
                    {
                        connectionString = line.Substring(11).Trim();
                    }
                    else if (line.StartsWith("OUTPUT "))
                    {
                        output = Path.Combine(Path.GetDirectoryName(importFile), line.Substring(7).Trim());
                    }
                    else if (line.StartsWith("TABLE "))
                    {
                        queries.Add(new KeyValuePair<string, StringBuilder>(line.Substring(6).Trim(), new StringBuilder()));
                    }
                    else if (queries.Count > 0)
                    {
                        queries[queries.Count - 1].Value.AppendLine(line);
                    }
                    else
                    {
                        throw new InvalidDataException(String.Format("Unexpected line in {0}: {1}", importFile, line));
                    }
                }
                if (connectionString == null || output == null || queries.Count == 0)
                {
                    throw new InvalidDataException(String.Format("{0} needs a CONNECTION, an OUTPUT and at least one TABLE.", importFile));
                }

                string[] typed = connectionString.Split(new[] { '|' }, 2);
                bool sqlServer = typed.Length == 2 && typed[0].Equals("SQLSERVER", StringComparison.OrdinalIgnoreCase);
                if (sqlServer || (typed.Length == 2 && typed[0].Equals("ODBC", StringComparison.OrdinalIgnoreCase)))
                {
                    connectionString = typed[1];
                }
                DbProviderFactory provider = sqlServer ? (DbProviderFactory)SqlClientFactory.Instance : OdbcFactory.Instance;

                InMemoryDatabase db = new InMemoryDatabase();
                using (DbConnection connection = provider.CreateConnection())
                {
                    connection.ConnectionString = connectionString;
                    connection.Open();
                    foreach (KeyValuePair<string, StringBuilder> query in queries)
                    {
                        DataTable table = new DataTable(query.Key);
                        using (DbDataAdapter adapter = provider.CreateDataAdapter())
                        {
                            adapter.SelectCommand = connection.CreateCommand();
                            adapter.SelectCommand.CommandText = query.Value.ToString();
                            adapter.Fill(table);
                        }
                        db.add(query.Key, new InMemoryTable(query.Key, table, true));
                    }
                }
                if (!db.save(output))
                {
                    // save has written the reason to stderr and left no file.
                    Environment.ExitCode = 1;
                }
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception.Message);
                Environment.ExitCode = 1;
                // An IRDB file from an earlier run would pass for this one.
                if (output != null && File.Exists(output)) File.Delete(output);
            }
        }
    }
}
