// Stand-in for the IRDB library's in-memory database (not served). Only the members its callers
// use: JSON.MigrateData (IXLAVO.JSON) adds its tables and saves them, irdbImport sets the switches.
// The IRDB file is the tables as one DataSet written by DataSet.WriteXml with its schema, so
// DataSet.ReadXml reads it back with the same tables, columns, types, rows and nulls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace irdb
{
    /// <summary>
    /// Collects named tables and saves them all to one IRDB file.
    /// </summary>
    public class InMemoryDatabase
    {
        /// <summary>
        /// Switch set by the importer. The stand-in caches no query, so it changes nothing.
        /// </summary>
        public static bool defaultQueriesToNoCache;

        private readonly List<KeyValuePair<string, InMemoryTable>> tables = new List<KeyValuePair<string, InMemoryTable>>();

        /// <summary>
        /// Adds a table under the given name; tables are saved in the order they were added.
        /// </summary>
        public void add(string name, InMemoryTable t)
        {
            tables.Add(new KeyValuePair<string, InMemoryTable>(name, t));
        }

        /// <summary>
        /// Writes every added table (columns in order with their types and extended properties,
        /// such as NumericPrecision/NumericScale, and all rows) to one file. A null is written as
        /// a missing element and "" as an empty one, so the two stay apart. On failure the
        /// message goes to stderr, no file is left, and false is returned.
        /// </summary>
        public bool save(string path)
        {
            try
            {
                using (DataSet dataSet = new DataSet("IRDB"))
                {
                    foreach (KeyValuePair<string, InMemoryTable> entry in tables)
                    {
                        // A copy, since a table may belong to only one DataSet.
                        DataTable copy = entry.Value.Table.Copy();
                        copy.TableName = entry.Key;
                        dataSet.Tables.Add(copy);
                    }
                    dataSet.WriteXml(path, XmlWriteMode.WriteSchema);
                }
                return true;
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(String.Format("Cannot save the IRDB file {0}: {1}", path, exception.Message));
                try
                {
                    if (File.Exists(path)) File.Delete(path);
                }
                catch (IOException)
                {
                }
                return false;
            }
        }
    }
}
