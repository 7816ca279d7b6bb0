/*
 * Pulls data from a paged JSON web API into in-memory DataTables and saves them together as one
 * extract file. Reflection over attributed classes maps each JSON object to a table and each
 * property to a column. SetRuntimeParameters must run first, because every other method reads the
 * static log directory, API base URI and trace flag it stores. GetTables scans the assembly for
 * classes carrying DBTablePropertyAttribute and builds one TableInfo per table name, each holding
 * an empty DataTable shaped by CreateDataTable. MigrateData walks that dictionary and calls
 * ProcessEndpoint for each eligible endpoint, which downloads, retries and pages through the JSON
 * and hands each page to InsertData. InsertData recursively turns objects and their child objects
 * into rows; progress and errors go to a text log through ReportStatus and ReportError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using irdb;
using IXLAVO.JSON_Classes.SystemInfo;

namespace IXLAVO
{
    using ComLibs;

    /// <summary>
    /// Defines the <see cref="JSON" />.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Defines the table sets to be extracted.
        /// </summary>
        public enum Mode
        {
            Desktop,
            Cloud
        }

        /// <summary>
        /// Defines the log call type.
        /// </summary>
        public enum MethodType
        {
            /// <summary>
            /// ReportStatus appends "ing" to this name in its untyped branch, giving "Downloading"
            /// or "Inserting", and ReportError lowercases it, so renaming a member changes the
            /// wording of log lines.
            /// </summary>
            Download,
            Insert
        }

        /// <summary>
        /// Column types named in DBFieldProperty attributes, the same as the literal ColumnType of
        /// those columns elsewhere. DB_CHAR takes a "(n)" width.
        /// </summary>
        public const string DB_GUID = "GUID";
        /// <summary>
        /// CreateDataTable reads precision and scale out of DECIMAL strings for decimal columns;
        /// this one yields NumericPrecision 28 and NumericScale 0.
        /// </summary>
        public const string DB_DECIMAL = "DECIMAL(28,0)";
        public const string DB_CHAR = "CHAR";
        /// <summary>
        /// Parsed the same way as the other decimal type: precision 13, scale 2.
        /// </summary>
        public const string DB_MONEY = "DECIMAL(13,2)";
        public const string DB_DATETIME = "DATETIME";
        public const string DB_BOOLEAN = "BOOLEAN";
        public const string DB_INTEGER = "INTEGER";
        public const string DB_DOUBLE = "DOUBLE";

        /// <summary>
        /// Gets or sets the CallingBinaryName.
        /// </summary>
        public static string CallingBinaryName { get; set; }

        /// <summary>
        /// Gets or sets the LogDirectory.
        /// </summary>
        static ETL_LogDirectory LogDirectory { get; set; }

        /// <summary>
        /// Gets or sets the API base URI.
        /// </summary>
        static string APIBaseURI { get; set; }

        /// <summary>
        /// Gets or sets the URI of the MYOB For BI Web Service.
        /// </summary>
        static string BIForMYOBWSURL { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Trace.
        /// </summary>
        static bool Trace { get; set; } = false;

        /// <summary>
        /// Defines the <see cref="TableInfo" />.
        /// </summary>
        public struct TableInfo
        {
            /// <summary>
            /// Endpoint path appended to the company file URL when downloading; MigrateData skips
            /// entries where it is empty.
            /// </summary>
            public string EndPointName;
            /// <summary>
            /// The table name this entry is keyed under; when one class maps to several
            /// comma-separated names, each entry holds one trimmed name.
            /// </summary>
            public string TableName;
            /// <summary>
            /// Copied from the class attribute; GetTables only creates entries whose attribute is
            /// included, and MigrateData still checks it before extracting.
            /// </summary>
            public bool IncludeInExtract;
            /// <summary>
            /// The JSON class whose DBFieldProperty attributes define this table's columns.
            /// </summary>
            public Type Type;
            /// <summary>
            /// The type the endpoint response is deserialized into; MigrateData passes it to
            /// ProcessEndpoint as the destination type, and CreateDataTable uses it to resolve
            /// parent-ID columns.
            /// </summary>
            public Type ParentContainer;
            /// <summary>
            /// When true, rows added to this table are still stored but are not counted in the
            /// running total that InsertData keeps.
            /// </summary>
            public bool DropAfterExtract;
            /// <summary>
            /// DataTable is a reference type, so every copy of this struct shares the same table,
            /// and rows added through any copy are visible through the dictionary.
            /// </summary>
            public DataTable ExtractDataTable;
            /// <summary>
            /// Built from up to three primary key names on the table attribute; entries created
            /// from one comma-separated attribute share the same list instance.
            /// </summary>
            public List<string> PrimaryKeys;

            /// <summary>
            /// Initializes a new instance of the <see cref="TableInfo"/> struct.
            /// </summary>
            /// <param name="endpoint">The endpoint<see cref="string"/>.</param>
            /// <param name="includeInExtract">The includeInExtract<see cref="bool"/>.</param>
            /// <param name="tableName">The tableName<see cref="string"/>.</param>
            /// <param name="type">The type<see cref="Type"/>.</param>
            /// <param name="parentContainer">The parentContainer<see cref="Type"/>.</param>
            /// <param name="dropAfterExtract">The dropAfterExtract<see cref="bool"/>.</param>
            /// <param name="dataTable">The dataTable<see cref="DataTable"/>.</param>
            /// <param name="primaryKeys">The primaryKeys<see cref="List{string}"/>.</param>
            public TableInfo(string endpoint, bool includeInExtract, string tableName, Type type,
                Type parentContainer, bool dropAfterExtract = false, DataTable dataTable = null,
                List<string> primaryKeys = null)
            {
                #region Build TableInfo

                EndPointName = endpoint;
                IncludeInExtract = includeInExtract;
                TableName = tableName;
                Type = type;
                ParentContainer = parentContainer;
                DropAfterExtract = dropAfterExtract;
                ExtractDataTable = dataTable;
                // A null key list becomes an empty one, so PrimaryKeys is never null for instances
                // built through this constructor; a default(TableInfo) still has it null.
                if (primaryKeys == null)
                    PrimaryKeys = new List<string>();
                else
                    PrimaryKeys = primaryKeys;

                #endregion Build TableInfo
            }
        }

        /// <summary>
        /// Defines the <see cref="DBParameterInfo" />.
        /// </summary>
        private struct DBParameterInfo
        {
            /// <summary>
            /// Name of the property on the JSON class whose value fills the column.
            /// </summary>
            public string PropertyName;
            /// <summary>
            /// The DataColumn's data type, which decides whether InsertData applies string trimming
            /// and empty-to-null handling.
            /// </summary>
            public Type TableDataType;
            public string ColumnName;
            /// <summary>
            /// Set when the column's attribute type starts with AUTONUMBER; InsertData then numbers
            /// rows itself instead of reading the property value.
            /// </summary>
            public bool AutoNumberColumn;
        }

        /// <summary>
        /// The SetRuntimeParameters.
        /// </summary>
        /// <param name="biForMYOBWSURL">The biForMYOBWSURL<see cref="string"/>.</param>
        /// <param name="apiBaseURI">The apiBaseURI<see cref="string"/>.</param>
        /// <param name="logDirectory">The logDirectory<see cref="ETL_LogDirectory"/>.</param>
        /// <param name="callingBinaryName">The callingBinaryName<see cref="string"/>.</param>
        /// <param name="trace">The trace<see cref="bool"/>.</param>
        public static void SetRuntimeParameters(string biForMYOBWSURL, string apiBaseURI,
            ETL_LogDirectory logDirectory, string callingBinaryName, bool trace = false)
        {
            // These statics are shared by every method in the class, so this call must precede any
            // logging, download or extract, and a later call replaces them for all callers. The
            // JSON subdirectory under MDBDataDirectory is deleted recursively on each call, so
            // dumps from a previous run are gone before new ones are written.
            BIForMYOBWSURL = biForMYOBWSURL;
            APIBaseURI = apiBaseURI;
            LogDirectory = logDirectory;
            CallingBinaryName = callingBinaryName;
            // Trace decides whether ProcessEndpoint writes raw JSON pages and whether MigrateData
            // creates the dump directory and archives it.
            Trace = trace;

            #region Clean up JSON Directory

            // Remove any downloaded JSON files placed in the JSON subdirectory of the log directory during the extract
            if (Directory.Exists(Path.Combine(logDirectory.MDBDataDirectory, "JSON")))
                Directory.Delete(Path.Combine(logDirectory.MDBDataDirectory, "JSON"), true);

            #endregion Clean up JSON Directory
        }

        /// <summary>
        /// The WriteApplicationLogEntry.
        /// </summary>
        /// <param name="logData">The logData<see cref="string"/>.</param>
        private static void WriteApplicationLogEntry(string logData)
        {
            // The log directory is created on first use; the file name comes from
            // CallingBinaryName, so each calling program appends to its own name-plus-.txt file.
            if (!Directory.Exists(LogDirectory.LogDirectory)) Directory.CreateDirectory(LogDirectory.LogDirectory);
            // Opened in append mode and disposed after every entry, so each call reopens the file
            // and nothing is buffered between entries.
            using (StreamWriter w = new StreamWriter(
                Path.Combine(LogDirectory.LogDirectory, $"{CallingBinaryName}.txt"), true))
            {
                // Each entry spans at least two lines: a bracketed local timestamp with
                // milliseconds, then the message as given, which may itself contain line breaks.
                w.WriteLine($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}]");
                w.WriteLine(logData);
            }
        }

        /// <summary>
        /// The GUIDToLongIntHash.
        /// </summary>
        /// <param name="guid">The guid<see cref="Guid"/>.</param>
        /// <returns>The <see cref="long"/>.</returns>
        public static long GUIDToLongIntHash(Guid guid)
        {
            // Folds a 16-byte GUID into a non-negative long. The first eight bytes and the last
            // eight bytes are each read as an Int64 in machine byte order and XORed, so a GUID
            // whose two halves are equal hashes to 0, and different GUIDs with the same XOR
            // collide.
            byte[] b1 = new byte[8];
            byte[] b2 = new byte[8];

            // ToByteArray stores the first three GUID groups little-endian, so the halves are not
            // simply the hex text split in two.
            byte[] guidBytes = guid.ToByteArray();
            for (int i = 0; i < 8; i++)
            {
                b1[i] = guidBytes[i];
            }

            for (int i = 0; i < 8; i++)
            {
                b2[i] = guidBytes[i + 8];
            }

            // Math.Abs keeps the result non-negative, e.g. an XOR of -5 gives 5; an XOR equal to
            // long.MinValue has no positive counterpart and makes Math.Abs throw
            // OverflowException.
            return Math.Abs(BitConverter.ToInt64(b1, 0) ^ BitConverter.ToInt64(b2, 0));
        }

        /// <summary>
        /// The ReportStatus.
        /// </summary>
        /// <param name="className">The className<see cref="string"/>.</param>
        /// <param name="methodName">The methodName<see cref="string"/>.</param>
        /// <param name="methodType">The methodType<see cref="MethodType"/>.</param>
        /// <param name="T">The T<see cref="Type"/>.</param>
        /// <param name="endpointName">The endpointName<see cref="string"/>.</param>
        /// <param name="tableName">The tableName<see cref="string"/>.</param>
        /// <param name="recordCount">The recordCount<see cref="int?"/>.</param>
        public static void ReportStatus(string className, string methodName, MethodType methodType, Type T,
            string endpointName = null, string tableName = null, int? recordCount = null)
        {
            // When a JSON class type is given, its shortened name appears in the log; otherwise
            // the endpoint name stands in for it.
            if (T != null)
            {
                Regex RegexObj = new Regex(@"\.");
                // A split count of 3 stops after two dots, so the third piece keeps the rest of
                // the full name: "A.B.C.D" gives "A", "B" and "C.D", logged as "C/D". A name with
                // fewer parts logs its last piece.
                String[] substrings = RegexObj.Split(T.FullName, 3);
                string JSONClassShortName = substrings[substrings.Length - 1].Replace(".", "/");

                // With a record count the line reports rows pending insert into tableName; without
                // one, only the method type and class are logged and tableName goes unused.
                if (recordCount != null)
                    WriteApplicationLogEntry(
                        $"[{className}.{methodName}] {recordCount:N0} {JSONClassShortName} records to be inserted into table {tableName}");
                else
                    WriteApplicationLogEntry(
                        $"[{className}.{methodName}] {methodType.ToString()} {JSONClassShortName} data");
            }
            else
            {
                // endpointName appears only in the last case, with no type and no count; a null
                // name prints as empty.
                if (recordCount != null)
                    WriteApplicationLogEntry(
                        $"[{className}.{methodName}] {recordCount:N0} records to be inserted into table {tableName}");
                else
                    WriteApplicationLogEntry(
                        $"[{className}.{methodName}] {methodType.ToString()}ing {endpointName} data");
            }
        }

        /// <summary>
        /// The ReportStatus.
        /// </summary>
        /// <param name="className">The className<see cref="string"/>.</param>
        /// <param name="methodName">The methodName<see cref="string"/>.</param>
        /// <param name="message">The message<see cref="string"/>.</param>
        public static void ReportStatus(string className, string methodName, string message)
        {
            // Free-text variant used by ProcessEndpoint and MigrateData for byte counts, retry
            // pauses and skipped endpoints, keeping the same bracketed class and method prefix as
            // the other overload.
            WriteApplicationLogEntry($"[{className}.{methodName}] {message} ");
        }

        /// <summary>
        /// The ReportError.
        /// </summary>
        /// <param name="className">The className<see cref="string"/>.</param>
        /// <param name="methodName">The methodName<see cref="string"/>.</param>
        /// <param name="methodType">The methodType<see cref="MethodType"/>.</param>
        /// <param name="URL">The URL<see cref="string"/>.</param>
        /// <param name="errorMessage">The errorMessage<see cref="string"/>.</param>
        /// <param name="innerException">The innerException<see cref="string"/>.</param>
        public static void ReportError(string className, string methodName, MethodType methodType, string URL,
            string errorMessage, string innerException = null, string responseHeaders = null)
        {
            // Four message shapes come from two tests: whether innerException is non-empty (null
            // and empty both count as absent) and whether responseHeaders is non-null (an empty
            // string still adds the heading).
            string altMessage = string.Empty;
            if (!string.IsNullOrEmpty(innerException))
            {
                // methodType is lowercased into the sentence, so MethodType.Download yields
                // "download" and MethodType.Insert yields "insert".
                if (responseHeaders == null)
                    altMessage =
                        $"[{className}.{methodName}] An error has occurred while {methodType.ToString().ToLower()} data from {URL}\r\n\r\nError was: {errorMessage}\r\n({innerException})";
                else
                    altMessage =
                        $"[{className}.{methodName}] An error has occurred while {methodType.ToString().ToLower()} data from {URL}\r\n\r\nError was: {errorMessage}\r\n({innerException})\r\n\r\nResponse Headers:\r\n{responseHeaders}";
            }
            else
            {
                if (responseHeaders == null)
                    altMessage =
                        $"[{className}.{methodName}] An error has occurred while {methodType.ToString().ToLower()} data from {URL}\r\n\r\nError was: {errorMessage}";
                else
                    altMessage =
                        $"[{className}.{methodName}] An error has occurred while {methodType.ToString().ToLower()} data from {URL}\r\n\r\nError was: {errorMessage}\r\n\r\nResponse Headers:\r\n{responseHeaders}";
            }

            // Every shape ends in a single call, so a multi-line error shares one timestamp.
            WriteApplicationLogEntry(altMessage);
        }

        /// <summary>
        /// The ReportError.
        /// </summary>
        /// <param name="className">The className<see cref="string"/>.</param>
        /// <param name="methodName">The methodName<see cref="string"/>.</param>
        /// <param name="message">The message<see cref="string"/>.</param>
        /// <param name="innerException">The innerException<see cref="string"/>.</param>
        public static void ReportError(string className, string methodName, string message,
            string innerException = null)
        {
            // Unlike the other overload, only a null innerException counts as absent; an empty
            // string still adds empty parentheses.
            string logEntry = string.Empty;
            if (innerException == null)
                logEntry = $"[{className}.{methodName}] {message} ";
            else
                logEntry = $"[{className}.{methodName}] {message} ({innerException}) ";

            WriteApplicationLogEntry(logEntry);
        }

        /// <summary>
        /// The ProcessEndpoint.
        /// </summary>
        /// <param name="tables">The tables<see cref="Dictionary{string, TableInfo}"/>.</param>
        /// <param name="endPointName">The endPointName<see cref="string"/>.</param>
        /// <param name="tableName">The tableName<see cref="string"/>.</param>
        /// <param name="companyFileBaseURL">The companyFileBaseURL<see cref="string"/>.</param>
        /// <param name="destinationType">The destinationType<see cref="Type"/>.</param>
        /// <param name="userName">The userName<see cref="string"/>.</param>
        /// <param name="password">The password<see cref="string"/>.</param>
        /// <param name="APIBatchSize">The APIBatchSize<see cref="List{int}"/>.</param>
        /// <param name="APITimeoutSeconds">The APITimeoutSeconds<see cref="int?"/>.</param>
        /// <param name="maxRetries">The maxRetries<see cref="int?"/>.</param>
        /// <param name="returnMessage">The returnMessage<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public static bool ProcessEndpoint(ref Dictionary<string, TableInfo> tables, string endPointName, string tableName,
            string companyFileBaseURL, Type destinationType, string userName, string password, List<int> APIBatchSize,
            int? APITimeoutSeconds, int? maxRetries, ref string returnMessage)
        {
            // Downloads one endpoint into the shared tables. The first page is fetched with the
            // first batch size that succeeds, deserialized into destinationType and inserted;
            // NextPageLink is then followed until empty, each page again trying batch sizes in
            // order. Returns false when any page cannot be downloaded or inserted, or when an
            // exception is caught; returnMessage is passed through to every download call.
            bool success = true;
            // Starts true but is reset before each batch-size attempt, so after the loop it is
            // false only if every size used up its retries.
            bool dataDownloaded = true;
            int retryCount = 0;
            // Filled by each download with the byte count that is then logged.
            long? dataLength = 0;
            // Running row count handed to InsertData by reference; it is reset on every later page
            // and is not returned.
            long totalRowsInserted = 0;
            int? recordCount = 0;
            // Used only to name trace dumps: the first page is 1, and each later page adds one
            // before its dump.
            int pageNumber = 1;
            string selfLink = null;

            string json = string.Empty;
            ComLibs.FailureReason APIFailureReason = ComLibs.FailureReason.None;
            // Missing arguments get defaults: an empty user name becomes "Administrator" and a
            // null or empty password becomes an empty string.
            userName = string.IsNullOrEmpty(userName) ? "Administrator" : userName;
            password = string.IsNullOrEmpty(password) ? string.Empty : password;
            // A null list falls back to eight sizes from 1000 down to 25. A caller-supplied empty
            // list runs no download at all, so dataDownloaded keeps its initial true and the empty
            // json goes on to deserialization.
            APIBatchSize = APIBatchSize ?? new List<int> { 1000, 800, 600, 400, 200, 100, 50, 25 };
            // The defaults are a 100-second timeout and 5 retries; with the default eight batch
            // sizes, a page can be attempted up to 40 times before the method gives up.
            APITimeoutSeconds = APITimeoutSeconds == null ? 100 : APITimeoutSeconds;
            maxRetries = maxRetries == null ? 5 : maxRetries;

            // From AddressBook level, MYOB must answer 'NextPageLink' to fetch the real next data link.
            // They may use different webserver IP or domain name to answer the data link.
            // Regex to trim the link and use MYOBDataInterface internal configuration.
            string defaultMYOBURLRegex = "(?<ENDPOINTURL>.*)\\$top=(?<top>[0-9]{1,4})&\\$skip=(?<skip>[0-9]{1,})";

            // Extract first block of data
            foreach (int apiDataBlockSize in APIBatchSize)
            {
                // Each batch size gets a fresh retry budget, and the URL asks for that many
                // records, e.g. base plus "/" plus endpoint plus "?$top=1000" for the first
                // default size.
                retryCount = 0;
                // Only the base URL is trimmed; endPointName is inserted exactly as given.
                selfLink = $"{companyFileBaseURL.Trim()}/{endPointName}?$top={apiDataBlockSize}";
                dataDownloaded = false;

                while (true)
                {
                    // On success the loop ends at once, and the remaining smaller sizes are not
                    // tried.
                    if (ComLibs.DownloadJSONData(selfLink, userName, password, APITimeoutSeconds,
                        ref json, ref returnMessage, ref APIFailureReason, ref dataLength))
                    {
                        dataDownloaded = true;
                        ReportStatus(MethodBase.GetCurrentMethod().DeclaringType.Name,
                            MethodBase.GetCurrentMethod().Name, $"{dataLength:N0} bytes downloaded from {selfLink}");
                        break;
                    }
                    else
                    {
                        ReportError(MethodBase.GetCurrentMethod().DeclaringType.Name,
                            MethodBase.GetCurrentMethod().Name,
                            $"Error returned from method ComLibs.DownloadJSONData() for URL: {selfLink}\r\n\t{returnMessage}");

                        // A failed download is logged, counted and followed by a random pause
                        // before the same URL is requested again.
                        retryCount += 1;

                        // Wait before trying again.
                        int delay = RandNumber(0, 5000);
                        // The pause is a random 0 to 4999 ms; it is logged through ReportError, so
                        // it shows up in the log as an error entry.
                        ReportError(MethodBase.GetCurrentMethod().DeclaringType.Name,
                            MethodBase.GetCurrentMethod().Name, $"Sleeping for {delay:#,0}ms before retrying download . . .");
                        // The sleep follows every failure, including the last one before moving
                        // on, so a size that fails five times waits just under 25 seconds in
                        // total, plus its timeouts.
                        Thread.Sleep(delay);

                        // If the maximum retry count has been reached and the download has not been successful,
                        if (retryCount >= maxRetries) break;
                    }
                }

                // If the data was successfully retrieved, exit out of the apiDataBlockSize loop.
                if (dataDownloaded)
                    break;
            }

            // All sizes are exhausted at this point: nothing has been inserted for this endpoint,
            // and the caller learns only false.
            if (!dataDownloaded) return false;

            // The first page is dumped as page 1 before deserialization, so a page that fails to
            // parse still leaves its raw JSON on disk.
            if (Trace)
                // Dump raw JSON if trace mode is on.
                ComLibs.WriteJSON(LogDirectory.MDBDataDirectory, endPointName, pageNumber, json);

            try
            {
                #region Insert Intital Data

                // Deserialize first batch of data.
                object destination = ComLibs.JSONToObject(destinationType, json);
                // HasField looks only at public instance fields, so a response class must expose
                // Count, Items and NextPageLink as fields, not properties, for these branches to
                // see them. Without a Count field, the status line omits the record count.
                if (HasField(destinationType, "Count"))
                    recordCount = Convert.ToInt32(destinationType.GetField("Count").GetValue(destination));
                else
                    recordCount = null;

                ReportStatus(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name,
                    MethodType.Download, destinationType, tableName: tableName, recordCount: recordCount);

                // Insert first page of data into in-memory datatable.
                if (HasField(destinationType, "Items"))
                {
                    // A response wrapper with an Items field has its item list inserted. Otherwise
                    // the deserialized object itself goes to InsertData, which accepts either a
                    // List<> or a single object.
                    if (!InsertData(ref tables, destinationType.GetField("Items").GetValue(destination), ref totalRowsInserted))
                        return false;
                }
                else
                {
                    if (!InsertData(ref tables, destination, ref totalRowsInserted))
                        return false;
                }

                #endregion Insert Intital Data

                // Paging applies only to response types that declare NextPageLink; its value after
                // each page decides whether another request follows.
                if (HasField(destinationType, "NextPageLink"))
                {
                    // An empty NextPageLink on the first page skips the paging loop entirely.
                    if (!string.IsNullOrEmpty(Convert.ToString(destinationType.GetField("NextPageLink").GetValue(destination))))

                        #region Extract paged data

                        while (!string.IsNullOrEmpty(Convert.ToString(destinationType.GetField("NextPageLink").GetValue(destination))))
                        {
                            // The row count restarts for every page.
                            totalRowsInserted = 0;

                            // Fetch NextPageLink link from previous data.
                            string nextPageLink = Convert.ToString(destinationType.GetField("NextPageLink").GetValue(destination));
                            // The link as served carries a fixed local-host prefix; swapping that
                            // prefix for APIBaseURI sends the request to the configured address.
                            // Links with any other prefix are left unchanged.
                            nextPageLink = nextPageLink.Replace("http://localhost:8080/AccountRight", APIBaseURI); // Replace with the configured API base URI

                            // Regex to trim it again
                            Regex rgx = new Regex(defaultMYOBURLRegex);

                            // Find next page
                            foreach (int apiDataBlockSize in APIBatchSize)
                            {
                                // The retry budget and success flag reset for each size, as they
                                // do for the first page.
                                retryCount = 0;
                                dataDownloaded = false;

                                // Conduct Regex Replacement
                                Match m = rgx.Match(nextPageLink);
                                if (m.Success)
                                {
                                    // Rebuilds the link with this batch size and the server's skip
                                    // value: a link ending "?$top=1000&$skip=1000" tried at size
                                    // 400 becomes "?$top=400&$skip=1000". ENDPOINTURL is greedy
                                    // and keeps everything before $top, including the "?". A link
                                    // the pattern does not match is requested unchanged at every
                                    // size.
                                    nextPageLink = $"{m.Groups["ENDPOINTURL"].Value}$top={apiDataBlockSize}&$skip={m.Groups["skip"].Value}";
                                }

                                while (true)
                                {
                                    // Uses the same download, logging and back-off as the first
                                    // page.
                                    if (ComLibs.DownloadJSONData(nextPageLink, userName, password, APITimeoutSeconds,
                                        ref json, ref returnMessage, ref APIFailureReason, ref dataLength))
                                    {
                                        dataDownloaded = true;
                                        ReportStatus(MethodBase.GetCurrentMethod().DeclaringType.Name,
                                            MethodBase.GetCurrentMethod().Name,
                                            $"{dataLength:N0} bytes downloaded from {nextPageLink}");
                                        break;
                                    }
                                    else
                                    {
                                        ReportError(MethodBase.GetCurrentMethod().DeclaringType.Name,
                                            MethodBase.GetCurrentMethod().Name,
                                            $"Error returned from method ComLibs.DownloadJSONData() for URL: {nextPageLink}\r\n\t{returnMessage}");

                                        retryCount += 1;

                                        // Wait before trying again.
                                        int delay = RandNumber(0, 5000);
                                        ReportError(MethodBase.GetCurrentMethod().DeclaringType.Name,
                                            MethodBase.GetCurrentMethod().Name, $"Sleeping for {delay:#,0}ms before retrying download . . .");
                                        Thread.Sleep(delay);

                                        // If the maximum retry count has been reached and the download has not been successful, 
                                        if (retryCount >= maxRetries) break;
                                    }
                                }

                                // If the data was successfully retrieved, exit out of the apiDataBlockSize loop.
                                if (dataDownloaded)
                                    break;
                            }

                            // A page that no size could fetch ends the endpoint with false; pages
                            // already inserted stay in the tables.
                            if (dataDownloaded)
                            {
                                // The counter moves before the dump, so the second page is written
                                // as page 2.
                                pageNumber += 1;
                                retryCount = 0; // Reset retry count

                                if (Trace)
                                    // Dump raw JSON if trace mode is on.
                                    ComLibs.WriteJSON(LogDirectory.MDBDataDirectory, endPointName, pageNumber, json);

                                // Deserialize response
                                destination = ComLibs.JSONToObject(destinationType, json);

                                // Insert returned records
                                if (!InsertData(ref tables, destinationType.GetField("Items").GetValue(destination), ref totalRowsInserted))
                                {
                                    // Later pages read Items without checking HasField, so a paged
                                    // response type must have an Items field. A failed insert
                                    // leaves the while loop, and the method then returns false.
                                    success = false;
                                    break;
                                }
                            }
                            else return false;
                        }

                        #endregion Extract paged data

                    // success can only be false here after a failed page insert.
                    if (!success) return success;
                }
            }
            catch (Exception exception)
            {
                // Any exception from deserialization, reflection or insertion lands here. The log
                // shows selfLink, the first-page URL, even when a later page raised the error.
                ReportError(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name,
                    MethodType.Download, selfLink, exception.Message,
                    innerException: exception.InnerException == null ? null : exception.InnerException.Message);

                success = false;
            }

            return success;
        }

        private static void AppendItemsToList(ref object parentList, object newItems)
        {
            // Looks up a public AddRange on the runtime type, as List<T> has one. newItems must be
            // a collection whose items fit that list, or Invoke throws; the ref parameter is never
            // reassigned.
            var methodInfo = parentList.GetType().GetMethod("AddRange");
            methodInfo.Invoke(parentList, new[] { newItems });
        }

        /// <summary>
        /// The CreateDataTable.
        /// </summary>
        /// <param name="table">The table<see cref="Type"/>.</param>
        /// <param name="tableName">The tableName<see cref="string"/>.</param>
        /// <param name="parentTable">The parentTable<see cref="Type"/>.</param>
        /// <param name="primaryKeys">The primaryKeys<see cref="List{string}"/>.</param>
        /// <returns>The <see cref="DataTable"/>.</returns>
        public static DataTable CreateDataTable(Type table, string tableName, Type parentTable = null,
            List<string> primaryKeys = null)
        {
            // Builds an empty DataTable with one column per included DBFieldProperty on the
            // properties of table. The returned table has no TableName; MigrateData sets it later
            // from the dictionary key.
            string columnName = string.Empty;
            DataTable dataTable = new DataTable();
            Type type = null;

            // A null tableName is normalized to empty and then looked up from the class attribute,
            // with the last DBTablePropertyAttribute found winning.
            tableName = string.IsNullOrEmpty(tableName) ? string.Empty : tableName;
            // Regex to extract type of decimal (precision & scale).
            string extractDecimalPrecisionAndScaleRegex = @"^DECIMAL\((?<Precision>[0-9]{1,}),{0,1}(?<Scale>[0-9]{0,})\)$";

            // If no table is set at this point, look for the custom attribute again.
            if (string.IsNullOrEmpty(tableName))
            {
                foreach (object customAttribute in table.GetCustomAttributes(true))
                {
                    if (!customAttribute.GetType().Equals(typeof(DBTablePropertyAttribute))) continue;

                    DBTablePropertyAttribute attribute = (DBTablePropertyAttribute)customAttribute;
                    tableName = attribute.TableName;
                }
            }

            #region Build Datatable

            // Iterate over the target type's properties.
            foreach (PropertyInfo property in table.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Get the DBFieldInfo custom attributes.
                foreach (var attribute in property.GetCustomAttributes(true))
                {
                    // Process only those with DBFieldInfo attributes
                    if (!attribute.GetType().Equals(typeof(DBFieldPropertyAttribute))) continue;

                    // Convert to DBFieldPropertyAttribute
                    DBFieldPropertyAttribute fieldAttribute = (DBFieldPropertyAttribute)attribute;

                    // Skip those columns not to be included.
                    if (!fieldAttribute.IncludeColumn) continue;

                    // Check if the column needs to be processed based on the type.
                    switch (fieldAttribute.ColumnNameType)
                    {
                        // ParentTableID columns take their type from the named property on the
                        // parent container, matched case-insensitively by GetPropertyType, so
                        // parentTable must be given and must own that property.
                        case DBFieldPropertyAttribute.ColumnNameMethodType.ParentTableID:
                            // Make the column name.
                            columnName = $"{GetTableName(parentTable)}_UID";
                            type = GetPropertyType(parentTable, fieldAttribute.ParentColumnName);
                            break;

                        // Any other kind uses the property's own type or, when ChildColumnName is
                        // set, the type of that named property on the property's class.
                        case DBFieldPropertyAttribute.ColumnNameMethodType.Value:
                        default:
                            // Use the property name.
                            columnName = fieldAttribute.ColumnName;
                            if (!string.IsNullOrEmpty(fieldAttribute.ChildColumnName))
                                type = GetPropertyType(property.PropertyType, fieldAttribute.ChildColumnName);
                            else
                                type = property.PropertyType;
                            break;
                    }

                    // Now build the column.
                    DataColumn dataColumn = new DataColumn();
                    // The column is always named from the attribute's ColumnName.
                    dataColumn.ColumnName = fieldAttribute.ColumnName;
                    // Booleans are stored as strings because ParameterValue turns them into "Y" or
                    // "N" when rows are filled.
                    if (type.Equals(typeof(bool))) type = typeof(string);
                    dataColumn.DataType = type;

                    // Add precision and scale if type is a decimal.
                    if (type.Equals(typeof(Decimal)))
                    {
                        // For decimal columns, ColumnType is parsed: "DECIMAL(13,2)" gives
                        // precision 13 and scale 2, and "DECIMAL(10)" gives precision 10 and scale
                        // 0. A ColumnType that does not match, such as a bare "DECIMAL", adds no
                        // extended properties.
                        MatchCollection matches = Regex.Matches(fieldAttribute.ColumnType,
                            extractDecimalPrecisionAndScaleRegex);
                        foreach (Match match in matches)
                        {
                            // The values are kept only as ExtendedProperties for later consumers;
                            // the DataTable itself does not enforce them.
                            dataColumn.ExtendedProperties.Add(
                                "NumericPrecision", Convert.ToInt32(match.Groups["Precision"].Value));
                            if (!string.IsNullOrEmpty(match.Groups["Scale"].Value))
                                dataColumn.ExtendedProperties.Add(
                                    "NumericScale", Convert.ToInt32(match.Groups["Scale"].Value));
                            else
                                dataColumn.ExtendedProperties.Add(
                                    "NumericScale", 0);
                        }
                    }

                    // Each matching attribute adds a column, so two included attributes naming the
                    // same column make Columns.Add throw DuplicateNameException.
                    dataTable.Columns.Add(dataColumn);
                }
            }
            #endregion Build Datatable

            return dataTable;
        }

        /// <summary>
        /// The GetAccountRightLiveDBInfo.
        /// </summary>
        /// <param name="companyUID">The companyUID<see cref="string"/>.</param>
        /// <param name="dbInfo">The dbInfo<see cref="AccountRightLiveInfo"/>.</param>
        /// <param name="returnMessage">The returnMessage<see cref="string"/>.</param>
        /// <param name="userName">The userName<see cref="string"/>.</param>
        /// <param name="password">The password<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public static bool GetAccountRightLiveDBInfo(string companyUID, ref JSON_Classes.SystemInfo.AccountRightLiveInfo dbInfo,
            ref string returnMessage, string userName = "Administrator", string password = null)
        {

            // Fetches the company file description from APIBaseURI followed by "/" and companyUID;
            // APIBaseURI must already be set through SetRuntimeParameters. A null timeout is
            // handed to the download call.
            string APIBaseURL = $"{APIBaseURI}/{companyUID}";
            string json = null;
            ComLibs.FailureReason APIFailureReason = ComLibs.FailureReason.None;
            long? dataLength = null;

            // On a failed download, dbInfo is left untouched and false is returned.
            if (!ComLibs.DownloadJSONData(APIBaseURL, userName, password, null, ref json, ref returnMessage, ref APIFailureReason, ref dataLength))
                return false;

            // Any exception raised by deserialization is not caught here and reaches the caller.
            dbInfo = ComLibs.JsonToObject<JSON_Classes.SystemInfo.AccountRightLiveInfo>(json);


            return true;
        }

        /// <summary>
        /// The MigrateData.
        /// </summary>
        /// <param name="company">The company<see cref="CompanyDefinition"/>.</param>
        /// <param name="companyFileInfo">The companyFileInfo<see cref="AccountRightLiveInfo"/>.</param>
        /// <param name="tables">The tables<see cref="Dictionary{string, TableInfo}"/>.</param>
        /// <param name="endpoints">The endpoints<see cref="List{ConnectionExtractTable}"/>.</param>
        /// <param name="extractFileName">The extractFileName<see cref="string"/>.</param>
        /// <param name="APIBatchSize">The APIBatchSize<see cref="List{int}"/>.</param>
        /// <param name="APITimeoutSeconds">The APITimeoutSeconds<see cref="int?"/>.</param>
        /// <param name="maxRetryCount">The maxRetryCount<see cref="int?"/>.</param>
        /// <param name="returnMessage">The returnMessage<see cref="string"/>.</param>
        /// <param name="processAllEndpoints">The processAllEndpoints<see cref="bool"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public static bool MigrateData(
            CompanyDefinition company,
            JSON_Classes.SystemInfo.AccountRightLiveInfo companyFileInfo, 
            Dictionary<string,TableInfo> tables, List<ConnectionExtractTable> endpoints, string extractFileName,
            List<int> APIBatchSize, int? APITimeoutSeconds, int? maxRetryCount, ref string returnMessage, bool processAllEndpoints = false)
        {
            // Extracts every enabled endpoint into tables and, only if all of them succeed, writes
            // every table to extractFileName. Endpoint filtering, version gating and the
            // stop-at-first-failure rule all sit in the loop below.
            bool success = true;
            int? companyFileVersion = null;
            int? minVersion = null;

            // Company File API Storage
            string URL = $"{APIBaseURI}/{companyFileInfo.CompanyFile.ID}";       

            #region Create JSON storage directory

            // The directory is created only in trace mode, the same condition under which
            // ProcessEndpoint writes dumps.
            if (Trace)
            {
                // A directory is created in the JSON directory under the MDB Data Directory to store an
                // individual JSON file representing the raw data from each API for debugging
                // purposes.
                if (!Directory.Exists(Path.Combine(LogDirectory.MDBDataDirectory, "JSON")))
                    Directory.CreateDirectory(Path.Combine(LogDirectory.MDBDataDirectory, "JSON"));
            }

            #endregion Create JSON storage directory

            // AR Version = Major"."Minor * 100
            // e.g. AR2021.1 = 2021.1 * 100 = 202110
            companyFileVersion = Convert.ToInt32(Convert.ToDecimal(companyFileInfo.CompanyFile.ProductVersion) * 100);

            #region Extract Data From Endpoints

            // Dictionary order decides extraction order. Each TableInfo is a struct copy, and only
            // its DataTable reference ties it back to the dictionary.
            foreach (TableInfo table in tables.Values)
            {
                // Entries without an endpoint name are never requested directly; they receive rows
                // only when InsertData reaches them through a parent object.
                if (table.IncludeInExtract && !string.IsNullOrEmpty(table.EndPointName))
                {
                    // processAllEndpoints bypasses both the endpoint list and the version check.
                    if (!processAllEndpoints)
                    {

                        // Check if endpoint is in the list of endpoints to be extracted.
                        if (!endpoints.Any(e => e.Table == $"/{table.EndPointName}"))
                        {
                            // Endpoint entries carry a leading slash, so a table endpoint "X"
                            // matches an entry "/X"; the comparison is case-sensitive.
                            ReportStatus(MethodBase.GetCurrentMethod().DeclaringType.Name,
                                MethodBase.GetCurrentMethod().Name, $"Endpoint {table.EndPointName} ommitted from extract");

                            continue;
                        }

                        // Check if the endpoint has a version requirement and if so, if the company file is not eligible, skip.
                        ConnectionExtractTable endpoint = endpoints.First(e => e.Table.Equals($"/{table.EndPointName}"));
                        // An empty MinVersion means the endpoint has no version requirement.
                        if (!string.IsNullOrEmpty(endpoint.MinVersion))
                        {
                            // Uses the same scaling as the company file version: a MinVersion of
                            // "4.0" becomes 400, so a file at "3.5" (350) is skipped.
                            // Convert.ToDecimal uses the current culture, so version text must use
                            // that culture's decimal separator.
                            minVersion = Convert.ToInt32(Convert.ToDecimal(endpoint.MinVersion) * 100);

                            if (companyFileVersion < minVersion)
                            {
                                ReportStatus(MethodBase.GetCurrentMethod().DeclaringType.Name,
                                    MethodBase.GetCurrentMethod().Name, $"Endpoint {table.EndPointName} ommitted from extract as company file version ({companyFileInfo.CompanyFile.ProductVersion}) does not meet endpoint version requirements ({endpoint.MinVersion})");

                                continue;
                            }

                        }
                    }

                    // The response type is the entry's ParentContainer, and credentials come from
                    // the company definition; ProcessEndpoint supplies defaults for a null batch
                    // list, timeout or retry count.
                    success = ProcessEndpoint(
                        ref tables,
                        table.EndPointName,
                        table.TableName,
                        URL,
                        table.ParentContainer,
                        company.AccountingUserName,
                        company.AccountingPassword,
                        APIBatchSize,
                        APITimeoutSeconds,
                        maxRetryCount,
                        ref returnMessage);

                    // The first failed endpoint stops the loop, so later endpoints are not tried
                    // and no extract file is written.
                    if (!success)
                    {
                        ReportError(MethodBase.GetCurrentMethod().DeclaringType.Name,
                            MethodBase.GetCurrentMethod().Name,
                            $"Endpoint {table.EndPointName} not extracted successfully");
                        break;
                    }
                }
            }

            #endregion Extract Data From Endpoints

            // The archive is built whether or not extraction succeeded; its name joins the
            // organisation key with a two-digit company code, e.g. code 7 gives "-07-JSON.zip".
            if (Trace)
                ComLibs.ArchiveJSON(LogDirectory.MDBDataDirectory, 
                    $"{company.OrganisationSerialKey}-{company.CompanyCode:00}-JSON.zip");

            #region Load to database or save to file

            if (success)
            {
                try
                {
                    // Any previous extract is deleted before the new one is built, so no earlier
                    // extract remains under that name.
                    if (File.Exists(extractFileName)) File.Delete(extractFileName);
                    // Every dictionary entry becomes a table, including ones skipped or left empty
                    // in this run.
                    InMemoryDatabase db = new InMemoryDatabase();
                    // Create each memory table and populate it with the data from the correspoding Extract data tables
                    foreach (string tableName in tables.Keys)
                    {
                        TableInfo ti = tables[tableName];
                        // ti is a copy of the struct, but ExtractDataTable is a reference, so
                        // setting the name here renames the DataTable the dictionary holds.
                        ti.ExtractDataTable.TableName = tableName;
                        InMemoryTable imt = new InMemoryTable(tableName, tables[tableName].ExtractDataTable, true);
                        db.add(tableName, imt);
                    }

                    // A false result from save turns success false without raising an exception.
                    if (!db.save(extractFileName)) success = false;

                    db = null;
                }
                catch (Exception exception)
                {
                    // The error is shown in a blocking dialog and then rethrown; the bare throw
                    // keeps the original stack trace.
                    MessageBox.Show($"{exception.Message}\n\n{(exception.StackTrace != null ? exception.StackTrace : string.Empty)}", "ARL", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    throw;
                }
            }

            #endregion Load to database or save to file

            // Returns false if an endpoint failed or save returned false; exceptions raised while
            // saving are rethrown rather than returned.
            return success;
        }

        /// <summary>
        /// The ColumnExists.
        /// </summary>
        /// <param name="dbReader">The dbReader<see cref="IDataReader"/>.</param>
        /// <param name="columnName">The columnName<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        static bool ColumnExists(IDataReader dbReader, string columnName)
        {
            // Compares each schema row's ColumnName with columnName under the current culture,
            // ignoring case.
            return dbReader.GetSchemaTable().Rows.OfType<DataRow>()
                .Any(row => row["ColumnName"].ToString().Equals(columnName, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// The GetEndPointName.
        /// </summary>
        /// <param name="method">The method<see cref="MethodBase"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        public static string GetEndPointName(MethodBase method)
        {
            // Reads AccountRightLiveAttribute from the method, inherited ones included. With
            // several attributes the last one enumerated wins, and with none the result is an
            // empty string.
            string endPointName = string.Empty;

            foreach (object attribute in method.GetCustomAttributes(typeof(AccountRightLiveAttribute), true))
            {
                AccountRightLiveAttribute attr = (AccountRightLiveAttribute)attribute;
                endPointName = attr.EndPoint;
            }

            return endPointName;
        }

        /// <summary>
        /// The GetTables.
        /// </summary>
        /// <returns>The <see cref="Dictionary{string, TableInfo}"/>.</returns>
        public static Dictionary<string, TableInfo> GetTables()
        {
            // Builds the table dictionary purely from attributes, so a new class in a JSON_Classes
            // namespace with an included DBTablePropertyAttribute adds a table with no other code
            // change.
            Dictionary<string, TableInfo> dTables = new Dictionary<string, TableInfo>();
            List<string> PrimaryKeys = new List<string>();

            // Dynamically build the tables dictionary from the JSON_Classes namespace.
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                // Interfaces, structs and enums are skipped.
                if (!type.IsClass)
                    continue;

                // This is a substring match, so nested namespaces such as IR.JSON_Classes.SystemInfo
                // are included.
                if (!type.Namespace.Contains("JSON_Classes"))
                    continue;

                // We have a class in the JSON_Classes namespace.
                foreach (object customAttribute in type.GetCustomAttributes(true))
                {
                    if (!customAttribute.GetType().Equals(typeof(DBTablePropertyAttribute))) continue;

                    DBTablePropertyAttribute attribute = (DBTablePropertyAttribute)customAttribute;

                    // Classes whose attribute is not included add nothing, yet the break below
                    // still ends the search at this first table attribute.
                    if (attribute.IncludeInExtract)
                    {

                        // Special Case: Some tables are linked to a single type.
                        // For these, the table has 2 names separated by a comma
                        // e.g. Customer and Supplier
                        // Some tables are multi-valued, i.e. the TableName property is split
                        // by a Comma. 
                        if (attribute.TableName.Contains(','))
                        {
                            // A fresh list is made for each attribute, and every table split from
                            // this attribute shares it.
                            PrimaryKeys = new List<string>();
                            if (!string.IsNullOrEmpty(attribute.PrimaryKey1))
                                PrimaryKeys.Add(attribute.PrimaryKey1);
                            if (!string.IsNullOrEmpty(attribute.PrimaryKey2))
                                PrimaryKeys.Add(attribute.PrimaryKey2);
                            if (!string.IsNullOrEmpty(attribute.PrimaryKey3))
                                PrimaryKeys.Add(attribute.PrimaryKey3);

                            // Each name is trimmed, so "A, B" yields tables "A" and "B" built from
                            // the same class and endpoint.
                            foreach (string tbl in attribute.TableName.Split(','))
                            {
                                // The first class to claim a name keeps it; later classes with the
                                // same table name are passed over, in the order GetTypes returns
                                // types.
                                if (!dTables.ContainsKey(tbl.Trim()))
                                {
                                    dTables[tbl.Trim()] = new TableInfo(attribute.APIName, attribute.IncludeInExtract, tbl.Trim(),
                                        type, attribute.ParentContainer, attribute.DropAfterExtract,
                                        CreateDataTable(type, tbl.Trim(), attribute.ParentContainer, PrimaryKeys),
                                        PrimaryKeys);
                                }
                            }
                        }
                        else
                        {
                            if (!dTables.ContainsKey(attribute.TableName))
                            {
                                PrimaryKeys = new List<string>();
                                if (!string.IsNullOrEmpty(attribute.PrimaryKey1))
                                    PrimaryKeys.Add(attribute.PrimaryKey1);
                                if (!string.IsNullOrEmpty(attribute.PrimaryKey2))
                                    PrimaryKeys.Add(attribute.PrimaryKey2);
                                if (!string.IsNullOrEmpty(attribute.PrimaryKey3))
                                    PrimaryKeys.Add(attribute.PrimaryKey3);

                                // Both the dictionary key and TableName are the trimmed attribute
                                // name.
                                dTables[attribute.TableName.Trim()] = new TableInfo(attribute.APIName, attribute.IncludeInExtract, attribute.TableName.Trim(),
                                    type, attribute.ParentContainer, attribute.DropAfterExtract,
                                    CreateDataTable(type, attribute.TableName.Trim(), attribute.ParentContainer, PrimaryKeys),
                                    PrimaryKeys);
                            }
                        }
                    }

                    // Only the first DBTablePropertyAttribute on a class is considered.
                    break;
                }
            }

            #region Sort the Dictionary

            List<string> keys = dTables.Keys.ToList();
            keys.Sort();

            // *** This is decarative only, since the dictionary is always called by key.
            //
            // Might be useful for debugging or logging though.

            #endregion Sort the Dictionary

            return dTables;
        }

        /// <summary>
        /// The HasField.
        /// </summary>
        /// <param name="type">The type<see cref="Type"/>.</param>
        /// <param name="fieldName">The fieldName<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private static bool HasField(this Type type, string fieldName)
        {
            // Matches public instance fields only, case-sensitively, so a property with the name
            // returns false. As an extension method, it can also be called as
            // destinationType.HasField(...).
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public).Any(f => f.Name == fieldName);
        }

        /// <summary>
        /// The HasSecondaryTables.
        /// </summary>
        /// <typeparam name="T">.</typeparam>
        /// <returns>The <see cref="bool"/>.</returns>
        private static bool HasSecondaryTables<T>()
        {
            #region Check for presence of sub-object

            // True when any public or non-public instance property of T carries
            // DBSecondaryTablePropertyAttribute. The inner break only stops checking one
            // property's attributes; the outer loop continues without changing the result.
            bool hasSecondaryTables = false;
            Type containerType = typeof(T);
            foreach (PropertyInfo property in containerType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (object customAttribute in property.GetCustomAttributes(true))
                {
                    if (customAttribute.GetType().Equals(typeof(DBSecondaryTablePropertyAttribute)))
                    {
                        hasSecondaryTables = true;
                        break;
                    }
                }
            }
            #endregion Check for presence of sub-object

            return hasSecondaryTables;
        }

        /// <summary>
        /// The HasSecondaryTables.
        /// </summary>
        /// <param name="T">The T<see cref="Type"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private static bool HasSecondaryTables(Type T)
        {
            #region Check for presence of sub-object

            // Applies the same test to a runtime Type instead of a type argument.
            bool hasSecondaryTables = false;
            foreach (PropertyInfo property in T.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (object customAttribute in property.GetCustomAttributes(true))
                {
                    if (customAttribute.GetType().Equals(typeof(DBSecondaryTablePropertyAttribute)))
                    {
                        hasSecondaryTables = true;
                        break;
                    }
                }
            }
            #endregion Check for presence of sub-object

            return hasSecondaryTables;
        }

        /// <summary>
        /// The GetTableName.
        /// </summary>
        /// <param name="T">The T<see cref="Type"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private static string GetTableName(Type T)
        {
            // Returns the TableName of the last DBTablePropertyAttribute on T, or an empty string.
            // A comma-separated attribute returns the whole text, e.g. "A, B", not one table.
            string tableName = string.Empty;

            foreach (object customAttribute in T.GetCustomAttributes(true))
            {
                if (!customAttribute.GetType().Equals(typeof(DBTablePropertyAttribute))) continue;

                DBTablePropertyAttribute attribute = (DBTablePropertyAttribute)customAttribute;
                tableName = attribute.TableName;
            }

            return tableName;
        }

        /// <summary>
        /// The GetColumnType.
        /// </summary>
        /// <param name="T">The T<see cref="Type"/>.</param>
        /// <param name="columnName">The columnName<see cref="string"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private static string GetColumnType(Type T, string columnName)
        {
            // Finds the first property whose DBFieldProperty ColumnName equals columnName after
            // trimming both, case-sensitively, and returns its ColumnType, e.g. "DECIMAL(13,2)".
            // Returns empty when nothing matches.
            bool columnFound = false;
            string columnType = string.Empty;

            foreach (PropertyInfo property in T.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (object customAttribute in property.GetCustomAttributes(true))
                {
                    if (customAttribute.GetType().Equals(typeof(DBFieldPropertyAttribute)))
                    {
                        DBFieldPropertyAttribute attribute = (DBFieldPropertyAttribute)customAttribute;
                        if (attribute.ColumnName.Trim().Equals(columnName.Trim()))
                        {
                            columnFound = true;
                            columnType = attribute.ColumnType;
                            break;
                        }
                    }
                }

                if (columnFound) break;
            }

            return columnType;
        }

        /// <summary>
        /// The GetColumnDeclaringType.
        /// </summary>
        /// <param name="T">The T<see cref="Type"/>.</param>
        /// <param name="columnName">The columnName<see cref="string"/>.</param>
        /// <returns>The <see cref="Type"/>.</returns>
        private static Type GetColumnDeclaringType(Type T, string columnName)
        {
            // Runs the same search as GetColumnType but returns the class that declares the
            // matching property, which is a base class when the property is inherited; returns
            // null when nothing matches.
            bool columnFound = false;
            Type type = null;

            foreach (PropertyInfo property in T.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (object customAttribute in property.GetCustomAttributes(true))
                {
                    if (customAttribute.GetType().Equals(typeof(DBFieldPropertyAttribute)))
                    {
                        DBFieldPropertyAttribute attribute = customAttribute as DBFieldPropertyAttribute;
                        if (attribute.ColumnName.Trim().Equals(columnName.Trim()))
                        {
                            columnFound = true;
                            type = property.DeclaringType;
                            break;
                        }
                    }
                }

                if (columnFound) break;
            }

            return type;
        }

        /// <summary>
        /// The GetPropertyType.
        /// </summary>
        /// <param name="T">The T<see cref="Type"/>.</param>
        /// <param name="propertyName">The propertyName<see cref="string"/>.</param>
        /// <returns>The <see cref="Type"/>.</returns>
        private static Type GetPropertyType(Type T, string propertyName)
        {
            // Matches case-insensitively under the current culture, unlike GetPropertyDataType,
            // and returns the first matching property's type or null. CreateDataTable uses it to
            // type parent-ID and child-column columns.
            Type type = null;

            foreach (PropertyInfo property in T.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (property.Name.Equals(propertyName, StringComparison.CurrentCultureIgnoreCase))
                {
                    type = property.PropertyType;
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// The IsList.
        /// </summary>
        /// <param name="o">The o<see cref="object"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private static bool IsList(object o)
        {
            // Check if an object is a list.
            if (o.GetType().IsGenericType)
            {
                // Only a type built from List<> counts: arrays, other generic collections and
                // non-generic subclasses of List<T> return false. o must not be null.
                if (o.GetType().GetGenericTypeDefinition().Equals(typeof(List<>))) return true;

                return false;
            }

            return false;
        }

        /// <summary>
        /// The ListCount.
        /// </summary>
        /// <param name="o">The o<see cref="object"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private static int ListCount(object o)
        {
            // Reads Count by reflection, so o must expose a public Count property.
            return Convert.ToInt32(o.GetType().GetProperty("Count").GetValue(o, null));
        }

        /// <summary>
        /// The InsertData.
        /// </summary>
        /// <param name="tables">The tables<see cref="Dictionary{string, TableInfo}"/>.</param>
        /// <param name="o">The o<see cref="object"/>.</param>
        /// <param name="overrideTableName">The overrideTableName<see cref="string"/>.</param>
        /// <param name="totalRowsInserted">The totalRowsInserted<see cref="long"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private static bool InsertData(ref Dictionary<string, TableInfo> tables, object o, ref long totalRowsInserted, string overrideTableName = null)
        {
            // Writes one row per item of o into the table named by its element type or by
            // overrideTableName. It then recurses into child objects marked with
            // DBSecondaryTablePropertyAttribute, stamping them with parent key values first.
            // totalRowsInserted grows for every row added to a table not flagged DropAfterExtract,
            // child rows included.
            object container = o;
            bool success = true;

            bool objectIsAList = false;
            bool columnIsAutoNumberColumn = false;
            // Holds the property name of the last AUTONUMBER column found while mapping columns;
            // the fill code writes the generated number back through it.
            string columnIsAutoNumberPropertyName = null;
            string columnName = string.Empty;
            string tableName = string.Empty;
            Type parentTable = null;
            int listCount = 0;
            string secondaryTableColumn = string.Empty;
            DataRow row = null;
            // One entry for each table column that maps to a property, built once before any rows
            // are filled and reused for every list item.
            List<DBParameterInfo> rowData = new List<DBParameterInfo>();

            #region Container Type

            // Check if the container object is a list.
            if (container.GetType().IsGenericType)
            {
                // The List<> object is the container.
                objectIsAList = container.GetType().GetGenericTypeDefinition().Equals(typeof(List<>));

                // Retrieve the Count property of the container List object.
                if (objectIsAList) listCount = Convert.ToInt32(container.GetType().GetProperty("Count").GetValue(container, null));

                // Set the parent table type to equal the container object.
                // Otherwise parentTable will equal null.
                parentTable = container.GetType().GetProperty("Item").PropertyType;

                // Retrieve the name of the parent table/
                tableName = GetTableName(parentTable);
            }
            else
            {
                // The pseudo-container object is the container
                parentTable = container.GetType();
                // A single object maps to its own class's table. For a generic container, the
                // element type comes from the Item indexer's property type, so a List<X> fills X's
                // table.
                tableName = GetTableName(container.GetType());
            }

            #endregion Container Type

            // Child inserts pass the table named in their DBSecondaryTableProperty attribute,
            // which overrides the class attribute. The resulting name must be a key in tables, or
            // the lookups below throw KeyNotFoundException.
            if (!string.IsNullOrEmpty(overrideTableName)) tableName = overrideTableName;

            #region Build Row

            // Iterate through all the columns in the data table for this JSON class.
            foreach (DataColumn column in tables[tableName].ExtractDataTable.Columns)
            {
                // Column-to-property mapping runs once per call, not once per item.
                columnName = column.ColumnName;

                // Iterate through all the properties 
                foreach (PropertyInfo property in parentTable.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).ToList())
                {
                    // A property qualifies only if it carries exactly one DBFieldPropertyAttribute
                    // whose ColumnName equals the column name exactly. Columns with no such
                    // property are never set and keep their DBNull default.
                    if (property.GetCustomAttributes(true).Count(P => P.GetType().Equals(typeof(DBFieldPropertyAttribute))) == 1)
                    {
                        if ((property.GetCustomAttributes(true).First(a => a.GetType().Equals(typeof(DBFieldPropertyAttribute))) as DBFieldPropertyAttribute).ColumnName.Equals(columnName))
                        {
                            var fieldAttribute = property.GetCustomAttributes(true).First(a => a.GetType().Equals(typeof(DBFieldPropertyAttribute))) as DBFieldPropertyAttribute;
                            // AUTONUMBER is recognized by prefix, ignoring case.
                            if (fieldAttribute.ColumnType.StartsWith("AUTONUMBER", StringComparison.CurrentCultureIgnoreCase))
                            {
                                columnIsAutoNumberColumn = true;
                                columnIsAutoNumberPropertyName = property.Name;
                            }
                            else columnIsAutoNumberColumn = false;

                            DBParameterInfo dbParameterInfo = new DBParameterInfo
                            {
                                ColumnName = columnName.Trim(),
                                TableDataType = column.DataType,
                                PropertyName = property.Name,
                                AutoNumberColumn = columnIsAutoNumberColumn
                            };

                            rowData.Add(dbParameterInfo);
                            // The first matching property wins for each column.
                            break;
                        }
                    }
                }
            }

            #endregion Build Row

            // Process the contents of the container object.
            if (objectIsAList)
                // Iterate through each of the items in the container list.
                for (int i = 0; i < listCount; i++)
                {
                    row = tables[tableName].ExtractDataTable.NewRow();
                    // Items are read by position through the List<T> indexer.
                    var item = container.GetType().GetProperty("Item").GetValue(container, new Object[] { i });

                    // Build an SQL Insert statement for the current item.
                    foreach (DBParameterInfo parameterInfo in rowData)
                    {
                        // Deconstruct a complex type containing a value.
                        if (IsSubTableValue(item, parameterInfo.PropertyName))
                        {
                            // A column with ChildColumnName is read in two steps: first the child
                            // object, then the named property on it. A null child gives DBNull.
                            var v = ParameterValue(item, parameterInfo.PropertyName);
                            if (!v.Equals(DBNull.Value))
                            {
                                secondaryTableColumn = GetSubTableColumnName(item, parameterInfo.PropertyName);
                                if (parameterInfo.TableDataType.Equals(typeof(string)))
                                {
                                    // For string columns, an empty or null child value becomes
                                    // DBNull; ParameterValue has already trimmed non-empty
                                    // strings.
                                    var str = Convert.ToString(ParameterValue(v, secondaryTableColumn));
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        row[parameterInfo.ColumnName] = str;
                                    }
                                    else
                                    {
                                        row[parameterInfo.ColumnName] = DBNull.Value;
                                    }
                                }
                                else
                                   row[parameterInfo.ColumnName] = ParameterValue(v, secondaryTableColumn);
                            }
                            else
                            {
                                row[parameterInfo.ColumnName] = DBNull.Value;
                            }
                        }
                        else
                        {
                            if (parameterInfo.AutoNumberColumn)
                            {
                                // Autonumber values count the rows already in the table plus one,
                                // read before this row is added: a table holding 41 rows gives 42.
                                // The same number is written back to the item, so child rows whose
                                // key value is read from that property get the matching number.
                                row[parameterInfo.ColumnName] = tables[tableName].ExtractDataTable.Rows.Count + 1;
                                item.GetType().GetProperty(columnIsAutoNumberPropertyName).SetValue(item, tables[tableName].ExtractDataTable.Rows.Count + 1, null);
                            }
                            else
                            {
                                if (parameterInfo.TableDataType.Equals(typeof(string)))
                                {
                                    // Strings get TrimEnd on top of ParameterValue's trim, and an
                                    // empty or null result maps to DBNull.
                                    var str = Convert.ToString(ParameterValue(item, parameterInfo.PropertyName));
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        row[parameterInfo.ColumnName] = str.TrimEnd();
                                    }
                                    else
                                    {
                                        row[parameterInfo.ColumnName] = DBNull.Value;
                                    }
                                }
                                else
                                   row[parameterInfo.ColumnName] = ParameterValue(item, parameterInfo.PropertyName);

                            }
                        }
                    }
                    // The row is added before its children are inserted, and the next item's
                    // autonumber counts it.
                    tables[tableName].ExtractDataTable.Rows.Add(row);

                    if (!tables[tableName].DropAfterExtract) totalRowsInserted += 1;

                    // The item's child objects are handled only after its own row exists.
                    foreach (PropertyInfo property in parentTable.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        foreach (object customAttribute in property.GetCustomAttributes(true))
                        {
                            if (customAttribute.GetType().Equals(typeof(DBSecondaryTablePropertyAttribute)))
                            {
                                DBSecondaryTablePropertyAttribute attribute = (DBSecondaryTablePropertyAttribute)customAttribute;

                                var secondaryTable = ParameterValue(item, property.Name);
                                // ParameterValue maps null to DBNull.Value. Because that is a
                                // single shared instance, the reference comparisons with
                                // DBNull.Value below detect a missing child object.
                                var primaryKey1 = ParameterValue(item, attribute.PrimaryKey1Value);

                                // PrimaryKeyN names the property set on the child, and
                                // PrimaryKeyNValue the property read from the parent. The second
                                // and third values are read only when a target is named; otherwise
                                // they stay null and are never written.
                                object primaryKey2 = null;
                                object primaryKey3 = null;
                                if (!string.IsNullOrEmpty(attribute.PrimaryKey2))
                                    primaryKey2 = ParameterValue(item, attribute.PrimaryKey2Value);
                                if (!string.IsNullOrEmpty(attribute.PrimaryKey3))
                                    primaryKey3 = ParameterValue(item, attribute.PrimaryKey3Value);

                                // Resolve custom fields and/or custom lists for this item
                                if (attribute.IsCustomList || attribute.IsCustomField)
                                {
                                    // Custom field and custom list children are inserted only when
                                    // present and carrying a non-empty Label. They are stamped
                                    // with the attribute's type and name, and with primaryKey1 in
                                    // their own UID property, instead of the PrimaryKey properties
                                    // used for other children. An attribute with both flags
                                    // inserts the same child twice, once per stamping.
                                    if (attribute.IsCustomField)
                                    {
                                        if (!(ParameterValue(item, property.Name) == DBNull.Value))
                                        {
                                            if (!string.IsNullOrEmpty(Convert.ToString(ParameterValue(secondaryTable, "Label"))))
                                            {
                                                secondaryTable.GetType().GetProperty("CustomFieldType").SetValue(secondaryTable, attribute.CustomFieldType, null);
                                                secondaryTable.GetType().GetProperty("CustomFieldName").SetValue(secondaryTable, attribute.CustomFieldName, null);
                                                secondaryTable.GetType().GetProperty("CustomField_UID").SetValue(secondaryTable, primaryKey1, null);

                                                // success takes the result of each recursive call in
                                                // turn, so the value returned reflects the last
                                                // child insert.
                                                success = InsertData(ref tables, secondaryTable, ref totalRowsInserted, attribute.TableName);
                                            }
                                        }
                                    }

                                    if (attribute.IsCustomList)
                                    {
                                        if (!(ParameterValue(item, property.Name) == DBNull.Value))
                                        {
                                            if (!string.IsNullOrEmpty(Convert.ToString(ParameterValue(secondaryTable, "Label"))))
                                            {
                                                secondaryTable.GetType().GetProperty("CustomListType").SetValue(secondaryTable, attribute.CustomListType, null);
                                                secondaryTable.GetType().GetProperty("CustomListName").SetValue(secondaryTable, attribute.CustomListName, null);
                                                secondaryTable.GetType().GetProperty("CustomList_UID").SetValue(secondaryTable, primaryKey1, null);

                                                success = InsertData(ref tables, secondaryTable, ref totalRowsInserted, attribute.TableName);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Each element of a list child is stamped and inserted
                                    // separately into attribute.TableName, and an empty list
                                    // inserts nothing. A DBNull child is not a List<>, so it falls
                                    // to the single-object branch.
                                    if (IsList(secondaryTable))
                                    {
                                        // Insert data into the secondary tables for each item in the list
                                        for (int j = 0; j < ListCount(secondaryTable); j++)
                                        {
                                            var listItem = secondaryTable.GetType().GetProperty("Item").GetValue(secondaryTable, new object[] { j });
                                            // Every element receives the same parent key values.
                                            listItem.GetType().GetProperty(attribute.PrimaryKey1).SetValue(listItem, primaryKey1, null);

                                            if (primaryKey2 != null)
                                                listItem.GetType().GetProperty(attribute.PrimaryKey2).SetValue(listItem, primaryKey2, null);

                                            if (primaryKey3 != null)
                                                listItem.GetType().GetProperty(attribute.PrimaryKey3).SetValue(listItem, primaryKey3, null);

                                            success = InsertData(ref tables, listItem, ref totalRowsInserted, attribute.TableName);
                                        }
                                    }
                                    else
                                    {
                                        // A missing child is skipped; a present one is stamped
                                        // with the parent keys and inserted as a single object.
                                        if (!(secondaryTable == DBNull.Value))
                                        {
                                            secondaryTable.GetType().GetProperty(attribute.PrimaryKey1).SetValue(secondaryTable, primaryKey1, null);
                                            if (primaryKey2 != null)
                                                secondaryTable.GetType().GetProperty(attribute.PrimaryKey2).SetValue(secondaryTable, primaryKey2, null);

                                            if (primaryKey3 != null)
                                                secondaryTable.GetType().GetProperty(attribute.PrimaryKey3).SetValue(secondaryTable, primaryKey3, null);
                                            success = InsertData(ref tables, secondaryTable, ref totalRowsInserted, attribute.TableName);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            else
            {
                // For a single object, the same column mapping fills exactly one row.
                row = tables[tableName].ExtractDataTable.NewRow();

                // Build an SQL Insert statement for the current item.
                foreach (DBParameterInfo parameterInfo in rowData)
                {
                    // Deconstruct a complex type containing a value.
                    if (IsSubTableValue(container, parameterInfo.PropertyName))
                    {
                        var v = ParameterValue(container, parameterInfo.PropertyName);

                        if (!v.Equals(DBNull.Value))
                        {
                            secondaryTableColumn = GetSubTableColumnName(container, parameterInfo.PropertyName);

                            if (parameterInfo.TableDataType.Equals(typeof(string)))
                            {
                                var str = Convert.ToString(ParameterValue(v, secondaryTableColumn));
                                // Here strings are stored with TrimEnd and no empty check, so a
                                // null value, which ParameterValue turns into DBNull, reaches the
                                // row as an empty string through Convert.ToString.
                                row[parameterInfo.ColumnName] = str.TrimEnd();
                            }
                            else
                            {
                                // In this path, autonumbering is reached only for a sub-table
                                // column that is not a string; it follows the same Rows.Count + 1
                                // rule.
                                if (parameterInfo.AutoNumberColumn)
                                {
                                    row[parameterInfo.ColumnName] = tables[tableName].ExtractDataTable.Rows.Count + 1;
                                    container.GetType().GetProperty(columnIsAutoNumberPropertyName).SetValue(container, tables[tableName].ExtractDataTable.Rows.Count + 1, null);
                                }
                                else
                                    row[parameterInfo.ColumnName] = ParameterValue(v, secondaryTableColumn);
                            }
                        }
                        else
                        {
                            row[parameterInfo.ColumnName] = DBNull.Value;
                        }
                    }
                    else
                    {
                        if (parameterInfo.TableDataType.Equals(typeof(string)))
                        {
                            var str = Convert.ToString(ParameterValue(container, parameterInfo.PropertyName));
                            // As above, a null or empty string value is stored as an empty string,
                            // not DBNull.
                            row[parameterInfo.ColumnName] = str.TrimEnd();
                        }
                        else
                            row[parameterInfo.ColumnName] = ParameterValue(container, parameterInfo.PropertyName);
                    }
                }
                tables[tableName].ExtractDataTable.Rows.Add(row);

                if (!tables[tableName].DropAfterExtract) totalRowsInserted += 1;

                // Child handling mirrors the list path, with the container itself as the parent.
                foreach (PropertyInfo property in parentTable.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    foreach (object customAttribute in property.GetCustomAttributes(true))
                    {
                        if (customAttribute.GetType().Equals(typeof(DBSecondaryTablePropertyAttribute)))
                        {
                            DBSecondaryTablePropertyAttribute attribute = (DBSecondaryTablePropertyAttribute)customAttribute;

                            var secondaryTable = ParameterValue(container, property.Name);
                            var primaryKey1 = ParameterValue(container, attribute.PrimaryKey1Value);

                            object primaryKey2 = null;
                            object primaryKey3 = null;
                            if (!string.IsNullOrEmpty(attribute.PrimaryKey2))
                                primaryKey2 = ParameterValue(container, attribute.PrimaryKey2Value);
                            if (!string.IsNullOrEmpty(attribute.PrimaryKey3))
                                primaryKey3 = ParameterValue(container, attribute.PrimaryKey3Value);

                            // Resolve custom fields and/or custom lists for this item
                            if (attribute.IsCustomList || attribute.IsCustomField)
                            {
                                if (attribute.IsCustomField)
                                {
                                    if (!(ParameterValue(container, property.Name) == DBNull.Value))
                                    {
                                        if (!string.IsNullOrEmpty(Convert.ToString(ParameterValue(secondaryTable, "Label"))))
                                        {
                                            secondaryTable.GetType().GetProperty("CustomFieldType").SetValue(secondaryTable, attribute.CustomFieldType, null);
                                            secondaryTable.GetType().GetProperty("CustomFieldName").SetValue(secondaryTable, attribute.CustomFieldName, null);
                                            secondaryTable.GetType().GetProperty("CustomField_UID").SetValue(secondaryTable, primaryKey1, null);

                                            success = InsertData(ref tables, secondaryTable, ref totalRowsInserted, attribute.TableName);
                                        }
                                    }
                                }

                                if (attribute.IsCustomList)
                                {
                                    if (!(ParameterValue(container, property.Name) == DBNull.Value))
                                    {
                                        if (!string.IsNullOrEmpty(Convert.ToString(ParameterValue(secondaryTable, "Label"))))
                                        {
                                            secondaryTable.GetType().GetProperty("CustomListType").SetValue(secondaryTable, attribute.CustomListType, null);
                                            secondaryTable.GetType().GetProperty("CustomListName").SetValue(secondaryTable, attribute.CustomListName, null);
                                            secondaryTable.GetType().GetProperty("CustomList_UID").SetValue(secondaryTable, primaryKey1, null);

                                            success = InsertData(ref tables, secondaryTable, ref totalRowsInserted, attribute.TableName);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (IsList(secondaryTable))
                                {
                                    // Insert data into the secondary tables for each item in the list
                                    for (int j = 0; j < ListCount(secondaryTable); j++)
                                    {
                                        var listItem = secondaryTable.GetType().GetProperty("Item").GetValue(secondaryTable, new object[] { j });
                                        listItem.GetType().GetProperty(attribute.PrimaryKey1).SetValue(listItem, primaryKey1, null);

                                        if (primaryKey2 != null)
                                            listItem.GetType().GetProperty(attribute.PrimaryKey2).SetValue(listItem, primaryKey2, null);

                                        if (primaryKey3 != null)
                                            listItem.GetType().GetProperty(attribute.PrimaryKey3).SetValue(listItem, primaryKey3, null);

                                        success = InsertData(ref tables, listItem, ref totalRowsInserted, attribute.TableName);
                                    }
                                }
                                else
                                {
                                    if (!(secondaryTable == DBNull.Value))
                                    {
                                        secondaryTable.GetType().GetProperty(attribute.PrimaryKey1).SetValue(secondaryTable, primaryKey1, null);
                                        if (primaryKey2 != null)
                                            secondaryTable.GetType().GetProperty(attribute.PrimaryKey2).SetValue(secondaryTable, primaryKey2, null);

                                        if (primaryKey3 != null)
                                            secondaryTable.GetType().GetProperty(attribute.PrimaryKey3).SetValue(secondaryTable, primaryKey3, null);
                                        success = InsertData(ref tables, secondaryTable, ref totalRowsInserted, attribute.TableName);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returns the initial true unless the last recursive child insert returned false;
            // other failures in this call surface as exceptions.
            return success;
        }

        /// <summary>
        /// The ParameterValue.
        /// </summary>
        /// <param name="o">The o<see cref="object"/>.</param>
        /// <param name="parameterName">The parameterName<see cref="string"/>.</param>
        /// <returns>The <see cref="object"/>.</returns>
        private static object ParameterValue(object o, string parameterName)
        {
            // Reads a property by name and normalizes it for a DataRow: bool becomes "Y" or "N",
            // null becomes DBNull, strings are trimmed, and extreme dates become DBNull.
            // GetPropertyDataType returns null for a name it cannot find, and the first comparison
            // then throws NullReferenceException outside the try below.
            object value = null;
            Type dataType = GetPropertyDataType(o, parameterName);
            DateTime parsedDate = new DateTime();

            // Only non-nullable bool lands here, so the value is never null in practice: true
            // gives "Y" and false gives "N". A bool? property has type Nullable<bool> and goes to
            // the last branch, returning the raw value.
            if (dataType.Equals(typeof(bool)))
                return Convert.ToBoolean(o.GetType().GetProperty(parameterName).GetValue(o, null) == null ? DBNull.Value : o.GetType().GetProperty(parameterName).GetValue(o, null)) == true ? "Y" : "N";
            else if (dataType.Equals(typeof(string)))
            {
                // A whitespace-only string trims to an empty string, not DBNull; callers that test
                // IsNullOrEmpty then map it to DBNull.
                value = o.GetType().GetProperty(parameterName).GetValue(o, null) == null ? DBNull.Value : o.GetType().GetProperty(parameterName).GetValue(o, null);
                if (!value.Equals(DBNull.Value))
                    return value.ToString().Trim();
                else
                    return DBNull.Value;
            }
            else if (dataType.Equals(typeof(DateTime)))
            {
                // DateTime.MinValue, which is default(DateTime), and DateTime.MaxValue both become
                // DBNull.
                DateTime dt = Convert.ToDateTime(o.GetType().GetProperty(parameterName).GetValue(o, null) == null ?
                    DBNull.Value : o.GetType().GetProperty(parameterName).GetValue(o, null));

                if (dt == DateTime.MinValue || dt == DateTime.MaxValue) return DBNull.Value;
                // Other dates are formatted with ToString and parsed back under the current
                // culture, and the round trip drops fractions of a second, e.g. 10:15:30.250 comes
                // back as 10:15:30.
                if (DateTime.TryParse(o.GetType().GetProperty(parameterName).GetValue(o, null).ToString(), out parsedDate))
                    return parsedDate;
                else
                    return DBNull.Value;
            }
            else
            {
                // Catches failures in the last branch only, such as a non-public property that
                // GetPropertyDataType found but GetProperty, which searches public members,
                // cannot; these yield DBNull.
                try
                {
                    return o.GetType().GetProperty(parameterName).GetValue(o, null) == null ? DBNull.Value : o.GetType().GetProperty(parameterName).GetValue(o, null);
                }
                catch (Exception)
                {
                    return DBNull.Value;
                }
            }
        }

        /// <summary>
        /// The IsSubTableValue.
        /// </summary>
        /// <param name="o">The o<see cref="object"/>.</param>
        /// <param name="PropertyName">The PropertyName<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private static bool IsSubTableValue(object o, string PropertyName)
        {
            // True when the property with exactly this name carries a DBFieldPropertyAttribute
            // with ChildColumnName set, meaning its column value lives on a child object. Names
            // are compared case-sensitively, and no such property gives false.
            bool secondaryTableValue = false;
            Type t = o.GetType();

            foreach (PropertyInfo item in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (item.Name.Equals(PropertyName))
                {
                    foreach (object customAttribute in item.GetCustomAttributes(true))
                    {
                        if (customAttribute.GetType().Equals(typeof(DBFieldPropertyAttribute)))
                        {
                            DBFieldPropertyAttribute fieldattribute = (DBFieldPropertyAttribute)customAttribute;

                            if (!string.IsNullOrEmpty(fieldattribute.ChildColumnName))
                            {
                                secondaryTableValue = true;
                                break;
                            }
                        }
                        if (secondaryTableValue) break;
                    }
                }
                if (secondaryTableValue) break;
            }

            return secondaryTableValue;
        }

        /// <summary>
        /// The GetSubTableColumnName.
        /// </summary>
        /// <param name="o">The o<see cref="object"/>.</param>
        /// <param name="PropertyName">The PropertyName<see cref="string"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private static string GetSubTableColumnName(object o, string PropertyName)
        {
            // Runs the same search as IsSubTableValue but returns the ChildColumnName itself, or
            // an empty string. InsertData calls it only after IsSubTableValue returned true, so
            // the result is non-empty there.
            bool secondaryTableValue = false;
            string secondaryTableColumn = string.Empty;
            Type t = o.GetType();

            foreach (PropertyInfo item in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (item.Name.Equals(PropertyName))
                {
                    foreach (object customAttribute in item.GetCustomAttributes(true))
                    {
                        if (customAttribute.GetType().Equals(typeof(DBFieldPropertyAttribute)))
                        {
                            DBFieldPropertyAttribute fieldattribute = (DBFieldPropertyAttribute)customAttribute;

                            if (!string.IsNullOrEmpty(fieldattribute.ChildColumnName))
                            {
                                secondaryTableValue = true;
                                secondaryTableColumn = fieldattribute.ChildColumnName;
                            }
                        }
                        if (secondaryTableValue) break;
                    }
                }
                if (secondaryTableValue) break;
            }

            return secondaryTableColumn;
        }

        /// <summary>
        /// The GetPropertyDataType.
        /// </summary>
        /// <param name="o">The o<see cref="object"/>.</param>
        /// <param name="PropertyName">The PropertyName<see cref="string"/>.</param>
        /// <returns>The <see cref="Type"/>.</returns>
        private static Type GetPropertyDataType(object o, string PropertyName)
        {
            // Matches the exact name case-sensitively over public and non-public instance
            // properties, and returns the declared property type or null.
            Type propertyType = null;

            foreach (PropertyInfo item in o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (item.Name.Equals(PropertyName))
                {
                    propertyType = item.PropertyType;
                    break;
                }
            }

            return propertyType;
        }

        /// <summary>
        /// The RandNumber.
        /// </summary>
        /// <param name="Low">The Low<see cref="int"/>.</param>
        /// <param name="High">The High<see cref="int"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        static int RandNumber(int Low, int High)
        {
            // Thread-safe random integer generator.
            Random random = new Random(int.Parse(Guid.NewGuid().ToString().Substring(0, 8),
                System.Globalization.NumberStyles.HexNumber));

            // Each call seeds a new Random from the first eight hex digits of a fresh GUID, so
            // calls made close together do not share a time-based seed. Digits above 7FFFFFFF
            // parse as negative seeds, which Random accepts. Next excludes High, so RandNumber(0,
            // 5000) returns 0 to 4999.
            return random.Next(Low, High);
        }
    }
}
