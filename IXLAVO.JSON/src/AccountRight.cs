/*
 * Reads the system custom lists out of an AccountRight company file, which is a SQL Server Compact
 * 3.5 database, and copies each list into the connection_values table of an ODBC data source.
 * InsertCustomLists drives the work. GetCustomLists opens the company file, runs one query and
 * returns CustomList values. InsertCustomList then writes each list as a single row under the
 * given connection ID. A private helper separately downloads a JSON list of AccountRightLiveInfo
 * records from a URL.
 */
using IXLAVO.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using IXLAVO.JSON_Classes.SystemInfo;

namespace IXLAVO
{
    using ComLibs;

    public static class AccountRight
    {
        /// <summary>
        /// Returns an empty list both when the download throws and when the response body is empty,
        /// so a caller cannot tell a failed request from having no company files. Non-empty text is
        /// deserialised by ComLibs.JsonToObject.
        /// </summary>
        private static List<AccountRightLiveInfo> DownloadCompanyFileData(string URL)
        {
            using (WebClient wc = new WebClient())
            {
                string JSONString = string.Empty;

                try
                {
                    JSONString = wc.DownloadString(URL);
                }
                catch (Exception)
                {
                }

                if (!string.IsNullOrEmpty(JSONString))
                {
                    return ComLibs.JsonToObject<List<AccountRightLiveInfo>>(JSONString);
                }
                else
                {
                    //no data!
                    return new List<AccountRightLiveInfo>();
                }

            }
        }

        /// <summary>
        /// Rows are inserted in the order the query returns them, with no enclosing transaction, so
        /// if one insert throws, the rows already written stay in place.
        /// </summary>
        public static void InsertCustomLists(string systemDB, string AR2013CompanyFile, int connectionID)
        {
            //get from the AccountRight2013 data file
            foreach (CustomList customList in GetCustomLists(AR2013CompanyFile))
            {
                InsertCustomList(systemDB, connectionID, customList);
            }
        }

        /// <summary>
        /// Value holder for one row of the custom-list query; its field names match the query's
        /// column aliases.
        /// </summary>
        public struct CustomList
        {
            public string CustomListType;
            public int CustomListNumber;
            public string CustomListName;
        }

        public static List<CustomList> GetCustomLists(string AR2013CompanyFile)
        {
            DbProviderFactory dbProviderFactory;
            DbConnection dbConnection;
            DbCommand dbCommand;
            DbDataReader sqlReader;
            CustomList customList;
            List<CustomList> output = new List<CustomList>();

            // The CASE has no ELSE, so a ListType outside 1 to 5 gives NULL. ListIndex is
            // zero-based in the file and is shifted to one-based here: ListIndex 0 on a customer
            // list becomes CustomListNumber 1. Only rows with IsSystem = 1 are returned, ordered
            // by type name as text and then by number.
            string commandText_accountRight = @" SELECT CASE WHEN ListType = 1 THEN 'Item' 
 WHEN   ListType = 2 THEN 'Customer' 
 WHEN   ListType = 3 THEN 'Supplier' 
 WHEN   ListType = 4 THEN 'Employee' 
 WHEN   ListType = 5 THEN 'Personal' 
 END    AS CustomListType,        
 ListIndex + 1 AS CustomListNumber, ListName AS CustomListName 
 FROM   CustomList 
 WHERE  IsSystem = 1 
 ORDER  BY CustomListType, CustomListNumber ";

            string strProvider = "System.Data.SqlServerCe.3.5";
            string strConnectionString = string.Format("Data Source={0};Persist Security Info=False;Max Database Size=2048", AR2013CompanyFile);

            // GetFactory throws if the SQL Server Compact 3.5 provider is not registered on the
            // machine.
            dbProviderFactory = DbProviderFactories.GetFactory(strProvider);
            dbConnection = dbProviderFactory.CreateConnection();
            dbConnection.ConnectionString = strConnectionString;

            dbConnection.Open();

            using (dbConnection)
            {
                dbCommand = dbConnection.CreateCommand();
                dbCommand.CommandType = CommandType.Text;
                dbCommand.CommandText = commandText_accountRight;

                sqlReader = dbCommand.ExecuteReader();

                while (sqlReader.Read())
                {
                    customList = new CustomList();
                    // Columns are looked up by their alias in the query, so renaming an alias
                    // there breaks these reads.
                    customList.CustomListType = sqlReader.GetString(sqlReader.GetOrdinal("CustomListType"));
                    customList.CustomListNumber = sqlReader.GetInt32(sqlReader.GetOrdinal("CustomListNumber"));
                    customList.CustomListName = sqlReader.GetString(sqlReader.GetOrdinal("CustomListName"));

                    output.Add(customList);
                }
            }

            return output;
        }

        /// <summary>
        /// Opens, uses and disposes a fresh ODBC connection for every list, using systemDB as the
        /// DSN name.
        /// </summary>
        public static void InsertCustomList(string systemDB, int connectionID, CustomList customList)
        {
            string strConnectionString = "DSN=" + systemDB;

            DbProviderFactory dbProviderFactory;
            DbConnection dbConnection;
            DbCommand dbCommand;
            DbParameter parameter1;
            DbParameter parameter2;
            DbParameter parameter3;
            string strProvider = "System.Data.Odbc";
            dbProviderFactory = DbProviderFactories.GetFactory(strProvider);
            dbConnection = dbProviderFactory.CreateConnection();
            dbConnection.ConnectionString = strConnectionString;

            dbConnection.Open();

            string commandText_system = @"INSERT INTO connection_values (connection_id, field_name, field_value) VALUES(?, ?, ?)";

            using (dbConnection)
            {
                dbCommand = dbConnection.CreateCommand();
                dbCommand.CommandType = CommandType.Text;
                dbCommand.CommandText = commandText_system;

                parameter1 = dbCommand.CreateParameter();
                parameter1.ParameterName = "?";
                parameter1.Direction = ParameterDirection.Input;
                parameter1.DbType = DbType.Int32;
                parameter1.Value = connectionID;

                parameter2 = dbCommand.CreateParameter();
                parameter2.ParameterName = "?";
                parameter2.Direction = ParameterDirection.Input;
                parameter2.DbType = DbType.String;
                // Builds the field name from the trimmed type and the number. For example, type
                // "Customer " and number 1 give "CustomerList1".
                parameter2.Value = string.Format("{0}List{1:0}", customList.CustomListType.Trim(), customList.CustomListNumber);

                parameter3 = dbCommand.CreateParameter();
                parameter3.ParameterName = "?";
                parameter3.Direction = ParameterDirection.Input;
                parameter3.DbType = DbType.String;
                parameter3.Value = customList.CustomListName.Trim();

                // ODBC binds ? markers by position, not by name, so the parameters must be added
                // in the column order connection_id, field_name, field_value.
                dbCommand.Parameters.Add(parameter1);
                dbCommand.Parameters.Add(parameter2);
                dbCommand.Parameters.Add(parameter3);
                // Nothing here checks for an existing row with the same connection_id and
                // field_name; whether a repeat run succeeds depends on the table's own
                // constraints.
                dbCommand.ExecuteNonQuery();
            }
        }
    }
}
