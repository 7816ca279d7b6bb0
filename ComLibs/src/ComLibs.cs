using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using IXLAVO;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ComLibs
{
    /// <summary>
    /// Library shared by the desktop connector, the service and the AccountRight Live extract:
    /// INI settings, log files, JSON, the authenticated web client, and the MYOB, payroll,
    /// AccountRight Live and ODBC connection checks.
    /// </summary>
    public class ComLibs
    {
        /// <summary>
        /// Why a login or connection check failed. Names used for the same outcome share a value.
        /// </summary>
        public enum FailureReason
        {
            None = 0,
            NoFailure = None,
            InvalidCredentials = 1,
            InvalidLogin = InvalidCredentials,
            MYOB_InvalidPasswordON = InvalidCredentials,
            InvalidDriver = 2,
            InvalidODBCDriver = InvalidDriver,
            MYOB_NoOLEDBProvider = InvalidDriver,
            UnknownError = 3,
            Unknown = UnknownError,
            CannotConnect = UnknownError,
            DriverNotInstalled = 4,
            MYOB_NoVFPOleDBODBCInstalled = DriverNotInstalled,
            InvalidCompanyFile = 5,
            ARLCompanyFileNotFound = InvalidCompanyFile,
            MYOB_UIDNotFound = InvalidCompanyFile,
            ConnectionError = 6,
            ARLServiceNotAvailable = ConnectionError,
            MYOB_ARLNotFound = ConnectionError,
            InvalidMYOBVersion = 7,
            MYOB_ARLNotLoaded = InvalidMYOBVersion
        }

        /// <summary>
        /// The kind of data source the connection string helper tests.
        /// </summary>
        public enum ConnectionType
        {
            CONN_SQLSERVER,
            CONN_ODBC
        }

        /// <summary>
        /// The payroll company data is opened through this ODBC driver.
        /// </summary>
        private const string PayrollODBCDriver = "Microsoft Visual FoxPro Driver";
        private const string ODBCDriversKey = @"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers";
        private const string ODBCDataSourcesKey = @"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources";
        /// <summary>
        /// The user name tried when a company file is first opened for its name.
        /// </summary>
        private const string DefaultMYOBUserName = "Administrator";
        /// <summary>
        /// AccountRight Live company files older than this major version are not supported.
        /// </summary>
        private const int MinimumARLVersion = 2013;
        private const int MaxDisplayPathLength = 60;
        private const int FileRetryCount = 20;
        private const int FileRetryDelay = 50;

        private static readonly object logLock = new object();
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        private readonly string executableName;
        private readonly string myobConnectionString;
        private readonly string myobConnectionStringNoPrompt;
        private readonly string myobODBCDriverSignature;
        private readonly string irdbImportConnectionString;
        private readonly string irdbTemplate;
        private readonly string advancedIRDBTemplate;
        private readonly string myobInvalidODBCDriverMessage;
        private readonly string myobInvalidLoginDriverMessage;
        private readonly string invalidCompanyFileConnection;
        private readonly string noCompanyFilesFound;
        private readonly string invalidCountryMessage;
        private readonly bool betaVersion;
        private readonly CountrySubstitutions countrySubstitutions;
        private readonly string applicationPath;

        /// <summary>
        /// Stores the settings and texts; does no I/O and never throws. The connection string
        /// templates take {0} driver, {1} company file, {2} user and {3} password; the two
        /// driver messages are texts looked for in ODBC errors; the import connection string is
        /// a regex with the groups ConnectionType and ConnectionString.
        /// </summary>
        public ComLibs(string executableName, string productTitle, string myobProviderModel, string myobConnectionString,
                       string myobConnectionStringNoPrompt, string myobODBCDriverSignature, string irdbImportConnectionString,
                       string irdbTemplate, string customSQLTemplate, string advancedIRDBTemplate, string biForMYOBParentURL,
                       string myobInvalidODBCDriverMessage, string myobInvalidLoginDriverMessage, string cannotCreateDirectoryMessage,
                       string cannotDownloadExtractTemplateMessage, string invalidCompanyFileConnection, string noCompanyFileDataDownloaded,
                       string noCompanyFilesFound, string invalidCountryMessage, bool betaVersion, string devBIForMYOBParentURL,
                       bool devMode, CountrySubstitutions countrySubstitutions, string settingsINIFile, string iniSectionName,
                       string applicationPath = null)
        {
            this.executableName = executableName;
            this.myobConnectionString = myobConnectionString;
            this.myobConnectionStringNoPrompt = myobConnectionStringNoPrompt;
            this.myobODBCDriverSignature = myobODBCDriverSignature;
            this.irdbImportConnectionString = irdbImportConnectionString;
            this.irdbTemplate = irdbTemplate;
            this.advancedIRDBTemplate = advancedIRDBTemplate;
            this.myobInvalidODBCDriverMessage = myobInvalidODBCDriverMessage;
            this.myobInvalidLoginDriverMessage = myobInvalidLoginDriverMessage;
            this.invalidCompanyFileConnection = invalidCompanyFileConnection;
            this.noCompanyFilesFound = noCompanyFilesFound;
            this.invalidCountryMessage = invalidCountryMessage;
            this.betaVersion = betaVersion;
            this.countrySubstitutions = countrySubstitutions;
            this.applicationPath = applicationPath;
        }

        /// <summary>
        /// The folder of the programs: the path given to the constructor, else the base directory.
        /// </summary>
        private string ApplicationPath
        {
            get { return applicationPath ?? AppDomain.CurrentDomain.BaseDirectory; }
        }

        #region | INI files |

        /// <summary>
        /// Returns the value of the key in the section (both case-insensitive), or null when the
        /// file, the section or the key is missing. A relative path is taken from the application
        /// path.
        /// </summary>
        public string ReadINIFile(string iniPath, string section, string key)
        {
            string value;
            Dictionary<string, string> keys;

            if (ReadINISections(Path.Combine(ApplicationPath, iniPath)).TryGetValue(section, out keys) && keys.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Sets the key in the section, adding the section or the key when missing and keeping
        /// every other line.
        /// </summary>
        public void UpdateINIFile(string iniPath, string section, string key, string value)
        {
            using (FileStream stream = OpenWithRetry(Path.Combine(ApplicationPath, iniPath), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
            {
                List<string> lines = new List<string>(ReadLines(stream));
                string entry = String.Format("{0}={1}", key, value);
                int sectionStart = lines.FindIndex(l => IsSectionHeader(l, section));

                if (sectionStart < 0)
                {
                    lines.Add(String.Format("[{0}]", section));
                    lines.Add(entry);
                }
                else
                {
                    int lastEntry = sectionStart;
                    int keyLine = -1;

                    for (int i = sectionStart + 1; i < lines.Count && !lines[i].Trim().StartsWith("["); i++)
                    {
                        if (lines[i].Trim().Length > 0)
                        {
                            lastEntry = i;
                        }
                        if (lines[i].Contains("=") && lines[i].Substring(0, lines[i].IndexOf('=')).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            keyLine = i;
                            break;
                        }
                    }

                    if (keyLine >= 0)
                    {
                        lines[keyLine] = entry;
                    }
                    else
                    {
                        lines.Insert(lastEntry + 1, entry);
                    }
                }

                stream.SetLength(0);
                stream.Position = 0;
                using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)))
                {
                    writer.Write(String.Join(Environment.NewLine, lines) + Environment.NewLine);
                }
            }
        }

        private static bool IsSectionHeader(string line, string section)
        {
            return line.Trim().Equals(String.Format("[{0}]", section), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads an INI file into sections of keys, both case-insensitive; the value is everything
        /// after the first '='. A missing file gives no sections.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> ReadINISections(string path)
        {
            Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> current = null;

            if (!File.Exists(path))
            {
                return sections;
            }

            using (FileStream stream = OpenWithRetry(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                foreach (string line in ReadLines(stream).Select(l => l.Trim()))
                {
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        string name = line.Substring(1, line.Length - 2).Trim();

                        if (!sections.TryGetValue(name, out current))
                        {
                            current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            sections.Add(name, current);
                        }
                    }
                    else if (current != null && line.Contains("=") && !line.StartsWith(";") && !line.StartsWith("#"))
                    {
                        current[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
                    }
                }
            }

            return sections;
        }

        private static IEnumerable<string> ReadLines(Stream stream)
        {
            List<string> lines = new List<string>();
            StreamReader reader = new StreamReader(stream, Encoding.UTF8, true);
            string line;

            while ((line = reader.ReadLine()) != null)
            {
                lines.Add(line);
            }

            return lines;
        }

        /// <summary>
        /// Opens a file, retrying while another process holds it.
        /// </summary>
        private static FileStream OpenWithRetry(string path, FileMode mode, FileAccess access, FileShare share)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    return new FileStream(path, mode, access, share);
                }
                catch (IOException exception) when (attempt < FileRetryCount && !(exception is FileNotFoundException) && !(exception is DirectoryNotFoundException))
                {
                    Thread.Sleep(FileRetryDelay);
                }
            }
        }

        #endregion

        #region | Log files |

        /// <summary>
        /// Appends a timestamp line and the message to {LogDirectory}/{executable}.txt.
        /// </summary>
        public void WriteApplicationLogEntry(ETL_LogDirectory log, string message)
        {
            WriteLog(log, String.Format("{0}.txt", executableName), String.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}]{1}{2}{1}", DateTime.Now, Environment.NewLine, message));
        }

        /// <summary>
        /// Appends the text as it is (no timestamp, no new line) to the application log.
        /// </summary>
        public void AppendApplicationLogEntry(ETL_LogDirectory log, string message)
        {
            WriteLog(log, String.Format("{0}.txt", executableName), message);
        }

        /// <summary>
        /// Appends a timestamp line and the exception text to {LogDirectory}/{executable}_Exception.txt.
        /// </summary>
        public void WriteExceptionLogEntry(ETL_LogDirectory log, string message)
        {
            WriteLog(log, String.Format("{0}_Exception.txt", executableName), String.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}]{1}{2}{1}", DateTime.Now, Environment.NewLine, message));
        }

        /// <summary>
        /// Creates the log folder and appends the text; a log that cannot be written is skipped.
        /// </summary>
        private static void WriteLog(ETL_LogDirectory log, string fileName, string text)
        {
            try
            {
                lock (logLock)
                {
                    Directory.CreateDirectory(log.LogDirectory);
                    using (FileStream stream = OpenWithRetry(Path.Combine(log.LogDirectory, fileName), FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        writer.Write(text);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region | JSON |

        /// <summary>
        /// Reads JSON into T, honouring DataMember names and skipping JSON nulls; empty text gives
        /// default(T).
        /// </summary>
        public static T JsonToObject<T>(string json)
        {
            return String.IsNullOrWhiteSpace(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, jsonSettings);
        }

        /// <summary>
        /// Reads JSON into an object of the given type, with the same rules as JsonToObject.
        /// </summary>
        public static object JSONToObject(Type t, string json)
        {
            return JsonConvert.DeserializeObject(json, t, jsonSettings);
        }

        /// <summary>
        /// Writes the object as JSON (DataMember names, ISO dates, nulls left out).
        /// </summary>
        public static string ObjectToJSON(object o)
        {
            return JsonConvert.SerializeObject(o, jsonSettings);
        }

        #endregion

        #region | Cloud web service |

        /// <summary>
        /// A new web client for JSON that carries the caller's credentials in the headers
        /// X-LoginID, X-APIKey and X-OrgSerialKey, and X-Log true/false. The caller disposes it.
        /// </summary>
        public static WebClient SetSecureWebClient(string loginID, string apiKey, string orgSerialKey, bool log)
        {
            WebClient client = new WebClient { Encoding = Encoding.UTF8 };

            client.Headers["X-LoginID"] = loginID ?? String.Empty;
            client.Headers["X-APIKey"] = apiKey ?? String.Empty;
            client.Headers["X-OrgSerialKey"] = orgSerialKey ?? String.Empty;
            client.Headers["X-Log"] = log ? "true" : "false";
            client.Headers[HttpRequestHeader.ContentType] = "application/json";
            client.Headers[HttpRequestHeader.Accept] = "application/json";

            return client;
        }

        /// <summary>
        /// The status code and message of an error response: the Message of its JSON body, else
        /// the status description. Never null, never throws.
        /// </summary>
        public static APIError GetError(WebResponse webResponse)
        {
            HttpWebResponse response = webResponse as HttpWebResponse;
            int statusCode = response != null ? (int)response.StatusCode : 0;
            string message = response != null ? response.StatusDescription : null;

            try
            {
                using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                {
                    JObject body = JObject.Parse(reader.ReadToEnd());
                    message = (string)body["Message"] ?? message;
                }
            }
            catch (Exception)
            {
            }

            return new APIError(statusCode, message);
        }

        /// <summary>
        /// Downloads the organisation's company slots from the cloud web service.
        /// </summary>
        public (bool Status, string Message, List<CompanySlotInformation> Value) GetCompanySlotInformation(ETL_LogDirectory log, string organisationID, string wsURL, string apiKey, string loginID)
        {
            string url = String.Format("{0}/Company/Slots", wsURL);

            try
            {
                using (WebClient client = SetSecureWebClient(loginID, apiKey, organisationID, false))
                {
                    if (betaVersion)
                    {
                        WriteApplicationLogEntry(log, String.Format("Downloading company slot information using URL {0}", url));
                    }

                    WSReturnCompanySlotInformation result = JsonToObject<WSReturnCompanySlotInformation>(client.DownloadString(url));

                    if (result == null || !result.Status)
                    {
                        string message = result != null ? result.Message : String.Format("No company slot information returned by {0}", url);
                        WriteApplicationLogEntry(log, String.Format("An error has occurred while downloading company slot information using URL {0}; Error: {1}", url, message));
                        return (false, message, null);
                    }

                    return (true, result.Message, result.Value);
                }
            }
            catch (Exception exception)
            {
                WebException webException = exception as WebException;
                string message = webException != null && webException.Response != null ? GetError(webException.Response).Message : exception.Message;

                WriteApplicationLogEntry(log, String.Format("An error has occurred while downloading company slot information using URL {0}; Error: {1}", url, message));
                return (false, message, null);
            }
        }

        /// <summary>
        /// Sends the crash report built from the ExceptionEmail template to the LogAddress of the
        /// settings, with their API key in X-APIKey. Without settings nothing is sent; never throws.
        /// </summary>
        public static void SendExceptionMessage(DebugSettings debugSettings, string applicationPath, string orgSerialKey, string loginID, string appVersion, Exception ex)
        {
            if (debugSettings == null || ex == null)
            {
                return;
            }

            try
            {
                ExceptionEmail email = new ExceptionEmail
                {
                    OrganisationSerialKey = orgSerialKey,
                    LoginID = loginID,
                    ApplicationVersion = appVersion,
                    IPAddress = LocalIPAddress(),
                    ExceptionMessage = ex.Message,
                    StackTrace = ex.StackTrace,
                    InnerException = ex.InnerException != null ? ex.InnerException.Message : null,
                    InnerExceptionStackTrace = ex.InnerException != null ? ex.InnerException.StackTrace : null
                };

                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers["X-APIKey"] = debugSettings.APIKey ?? String.Empty;
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.UploadString(debugSettings.LogAddress, "POST", ObjectToJSON(new { From = debugSettings.FromAddress, To = debugSettings.ToAddress, Subject = debugSettings.Subject, Body = email.TransformText() }));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The machine's first IPv4 address, or null.
        /// </summary>
        public static string LocalIPAddress()
        {
            try
            {
                IPAddress address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return address != null ? address.ToString() : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Minutes in milliseconds.
        /// </summary>
        public static int Millis(int minutes)
        {
            return minutes * 60000;
        }

        #endregion

        #region | AccountRight Live |

        /// <summary>
        /// GETs JSON from the AccountRight Live API with the user's credentials. On failure sets
        /// the message and reason (401 InvalidCredentials, 404 InvalidCompanyFile, no answer
        /// ConnectionError, else UnknownError) and returns false; never throws.
        /// </summary>
        public static bool DownloadJSONData(string url, string user, string password, int? timeoutSeconds, ref string json, ref string returnMessage, ref FailureReason reason, ref long? dataLength)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = "GET";
                request.Accept = "application/json";
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                request.Headers["x-myobapi-cftoken"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(String.Format("{0}:{1}", user, password)));
                request.Headers["x-myobapi-version"] = "v2";
                if (timeoutSeconds.HasValue)
                {
                    request.Timeout = timeoutSeconds.Value * 1000;
                }

                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    json = reader.ReadToEnd();
                }

                dataLength = Encoding.UTF8.GetByteCount(json);
                reason = FailureReason.None;
                return true;
            }
            catch (WebException exception) when (exception.Response is HttpWebResponse)
            {
                HttpStatusCode status = ((HttpWebResponse)exception.Response).StatusCode;

                returnMessage = GetError(exception.Response).Message;
                reason = status == HttpStatusCode.Unauthorized ? FailureReason.InvalidCredentials : status == HttpStatusCode.NotFound ? FailureReason.InvalidCompanyFile : FailureReason.UnknownError;
            }
            catch (WebException exception)
            {
                returnMessage = exception.Message;
                reason = FailureReason.ConnectionError;
            }
            catch (Exception exception)
            {
                returnMessage = exception.Message;
                reason = FailureReason.UnknownError;
            }

            return false;
        }

        /// <summary>
        /// Writes a downloaded page to {dir}/JSON/{endpoint with '/' as '_'}-{page}.json.
        /// </summary>
        public static void WriteJSON(string mdbDataDirectory, string endPointName, int pageNumber, string json)
        {
            string folder = Path.Combine(mdbDataDirectory, "JSON");

            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, String.Format("{0}-{1}.json", endPointName.Replace('/', '_'), pageNumber)), json);
        }

        /// <summary>
        /// Zips {dir}/JSON into {dir}/{zipFileName}, replacing an older zip; nothing when there is
        /// no JSON folder.
        /// </summary>
        public static void ArchiveJSON(string mdbDataDirectory, string zipFileName)
        {
            string folder = Path.Combine(mdbDataDirectory, "JSON");
            string zipFile = Path.Combine(mdbDataDirectory, zipFileName);

            if (!Directory.Exists(folder))
            {
                return;
            }

            File.Delete(zipFile);
            ZipFile.CreateFromDirectory(folder, zipFile);
        }

        /// <summary>
        /// Checks the user's login to the company file at the AccountRight Live API. A 401 without
        /// a password leaves NoFailure (credentials are required); every other false return sets
        /// the reason and the message.
        /// </summary>
        public bool CanLogIn(string companyFileId, ref FailureReason reason, ref string message, string apiBaseURI, string user, string password)
        {
            string json = null;
            long? dataLength = null;
            Version version;

            if (!DownloadJSONData(String.Format("{0}/{1}", apiBaseURI, companyFileId), user, password, null, ref json, ref message, ref reason, ref dataLength))
            {
                if (reason == FailureReason.InvalidCredentials && String.IsNullOrEmpty(password))
                {
                    reason = FailureReason.NoFailure;
                }
                return false;
            }

            // The company-file answer holds the file's details under CompanyFile.
            JObject answer = JObject.Parse(json);
            AccountRightLiveInfo info = JsonToObject<AccountRightLiveInfo>((answer["CompanyFile"] ?? answer).ToString());

            if (info != null && Version.TryParse(info.ProductVersion, out version) && version.Major < MinimumARLVersion)
            {
                reason = FailureReason.InvalidMYOBVersion;
                message = info.ProductVersion;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists the AccountRight Live company files of the organisation's country (after the
        /// country substitutions) into a table with the string columns ID, CompanyName and Country.
        /// </summary>
        public bool GetCompanyFiles(string countryCode, ref DataTable files, ETL_LogDirectory log, ref string message, string apiBaseURI, string user, string password)
        {
            string json = null;
            long? dataLength = null;
            FailureReason reason = FailureReason.None;

            if (!DownloadJSONData(String.Format("{0}/", apiBaseURI.TrimEnd('/')), user, password, null, ref json, ref message, ref reason, ref dataLength))
            {
                WriteApplicationLogEntry(log, String.Format("An error has occurred while listing the company files at {0}; Error: {1}", apiBaseURI, message));
                return false;
            }

            List<AccountRightLiveInfo> companyFiles = JsonToObject<List<AccountRightLiveInfo>>(json) ?? new List<AccountRightLiveInfo>();

            files = new DataTable();
            files.Columns.Add("ID", typeof(string));
            files.Columns.Add("CompanyName", typeof(string));
            files.Columns.Add("Country", typeof(string));
            foreach (AccountRightLiveInfo companyFile in companyFiles)
            {
                if (String.IsNullOrEmpty(countryCode) || String.Equals(SubstituteCountry(companyFile.Country), SubstituteCountry(countryCode), StringComparison.OrdinalIgnoreCase))
                {
                    files.Rows.Add(companyFile.ID, companyFile.CompanyName, companyFile.Country);
                }
            }

            if (files.Rows.Count == 0)
            {
                message = companyFiles.Count == 0 ? noCompanyFilesFound : invalidCountryMessage;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The country after the substitutions; when several match, the last one wins.
        /// </summary>
        public string SubstituteCountry(string country)
        {
            string result = country;

            if (country != null && countrySubstitutions != null && countrySubstitutions.Substitutions != null)
            {
                foreach (CountrySubstitution substitution in countrySubstitutions.Substitutions.Where(s => Regex.IsMatch(country, s.CountryRegex)))
                {
                    result = substitution.ReplacementCountry.Trim();
                }
            }

            return result;
        }

        #endregion

        #region | MYOB company files and ODBC |

        /// <summary>
        /// Opens the company file with the driver, without prompting. Error texts holding the
        /// invalid-login message give InvalidCredentials, the invalid-driver message InvalidDriver;
        /// a missing file and other errors give UnknownError with the text in message.
        /// </summary>
        public bool CanLogInMYOBFile(string path, string user, string password, string odbcDriver, ref FailureReason reason, ref string message)
        {
            if (!File.Exists(path))
            {
                reason = FailureReason.UnknownError;
                message = String.Format("Company file does not exist: {0}", path);
                return false;
            }

            if (!OpenConnection(new OdbcConnection(String.Format(myobConnectionStringNoPrompt, odbcDriver, path, user, password)), ref message))
            {
                reason = ContainsText(message, myobInvalidLoginDriverMessage) ? FailureReason.InvalidCredentials
                       : ContainsText(message, myobInvalidODBCDriverMessage) ? FailureReason.InvalidDriver
                       : FailureReason.UnknownError;
                return false;
            }

            reason = FailureReason.None;
            return true;
        }

        private static bool ContainsText(string message, string text)
        {
            return !String.IsNullOrEmpty(text) && message.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Reads the company name from the file with the first of the drivers that opens it (the
        /// driver may prompt for the login), and returns that driver too.
        /// </summary>
        public bool GetCompanyName(ETL_LogDirectory log, List<string> drivers, string path, string countryCode, ref string companyName, ref string driverUsed)
        {
            foreach (string driver in drivers)
            {
                try
                {
                    companyName = ReadScalar(String.Format(myobConnectionString, driver, path, DefaultMYOBUserName, String.Empty), "SELECT CompanyName FROM DataFileInformation");
                    driverUsed = driver;
                    return true;
                }
                catch (Exception exception)
                {
                    WriteApplicationLogEntry(log, String.Format("Unable to read the company name of {0} with driver {1}; Error: {2}", path, driver, exception.Message));
                }
            }

            return false;
        }

        /// <summary>
        /// Opens the payroll company data (the PAYROLL.DBC file the path names) through the payroll
        /// driver: DriverNotInstalled when that driver is not registered, else UnknownError with
        /// the text in message.
        /// </summary>
        public bool CanLoginMYOBPayrollCompanyFile(ETL_LogDirectory log, string path, bool interactive, ref FailureReason reason, ref string message)
        {
            if (!MYOBPayrollODBCDriverInstalled())
            {
                reason = FailureReason.DriverNotInstalled;
                message = String.Format("The ODBC driver \"{0}\" is not installed", PayrollODBCDriver);
            }
            else if (!File.Exists(path))
            {
                reason = FailureReason.UnknownError;
                message = String.Format("Payroll data does not exist: {0}", path);
            }
            else if (!OpenConnection(new OdbcConnection(PayrollConnectionString(path)), ref message))
            {
                reason = FailureReason.UnknownError;
            }
            else
            {
                reason = FailureReason.None;
                return true;
            }

            WriteApplicationLogEntry(log, String.Format("Unable to open the payroll data {0}; Error: {1}", path, message));
            return false;
        }

        /// <summary>
        /// Reads the company name from the payroll company data.
        /// </summary>
        public bool GetPayrollCompanyName(ETL_LogDirectory log, string path, ref string companyName)
        {
            try
            {
                companyName = ReadScalar(PayrollConnectionString(path), "SELECT CompanyName FROM Company");
                return true;
            }
            catch (Exception exception)
            {
                WriteApplicationLogEntry(log, String.Format("Unable to read the payroll company name of {0}; Error: {1}", path, exception.Message));
                return false;
            }
        }

        /// <summary>
        /// Whether the payroll ODBC driver is among the installed ODBC drivers (the value names of
        /// HKLM\SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers).
        /// </summary>
        public bool MYOBPayrollODBCDriverInstalled()
        {
            using (RegistryKey installedDrivers = Registry.LocalMachine.OpenSubKey(ODBCDriversKey))
            {
                return installedDrivers != null && installedDrivers.GetValueNames().Contains(PayrollODBCDriver, StringComparer.OrdinalIgnoreCase);
            }
        }

        private static string PayrollConnectionString(string path)
        {
            return String.Format("Driver={{{0}}};Database={1}", PayrollODBCDriver, path);
        }

        private static string ReadScalar(string connectionString, string sql)
        {
            using (OdbcConnection connection = new OdbcConnection(connectionString))
            using (OdbcCommand command = new OdbcCommand(sql, connection))
            {
                connection.Open();
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Opens and closes the connection; on failure returns false with the error in message.
        /// </summary>
        private static bool OpenConnection(DbConnection connection, ref string message)
        {
            try
            {
                using (connection)
                {
                    connection.Open();
                }
                return true;
            }
            catch (Exception exception)
            {
                message = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// The ConnectionType group of an IRDB connection string, or "" when it does not match.
        /// </summary>
        public string GetIRDBConnectionType(string irdbConnectionString)
        {
            return Regex.Match(irdbConnectionString ?? String.Empty, irdbImportConnectionString ?? String.Empty).Groups["ConnectionType"].Value;
        }

        /// <summary>
        /// Opens an IRDB connection string ("ODBC" or "SQLSERVER" and the connection): sets its
        /// type and, on failure, the error.
        /// </summary>
        public bool TestConnection(string irdbConnectionString, ref string connectionType, ref string message)
        {
            Match match = Regex.Match(irdbConnectionString ?? String.Empty, irdbImportConnectionString ?? String.Empty);
            string connectionString = match.Groups["ConnectionString"].Value;

            connectionType = match.Groups["ConnectionType"].Value;
            switch (connectionType.ToUpperInvariant())
            {
                case "ODBC":
                    return OpenConnection(new OdbcConnection(connectionString), ref message);
                case "SQLSERVER":
                    return OpenConnection(new SqlConnection(connectionString), ref message);
                default:
                    message = invalidCompanyFileConnection;
                    return false;
            }
        }

        /// <summary>
        /// Opens a SQL Server database (SQL login when authType starts with "SQL", else
        /// integrated) or an ODBC DSN. A DSN of the other bitness is opened by
        /// TestDSNConnect32.exe or TestDSNConnect64.exe in the application path.
        /// </summary>
        public bool TestConnection(ConnectionType type, string authType, DSNInfo dsn, SQLServerInfo instance, string user, string password, string database, ref string message)
        {
            if (type == ConnectionType.CONN_SQLSERVER)
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder { DataSource = instance.DataSource, InitialCatalog = database ?? String.Empty };

                if (authType != null && authType.StartsWith("SQL", StringComparison.CurrentCultureIgnoreCase))
                {
                    builder.UserID = user ?? String.Empty;
                    builder.Password = password ?? String.Empty;
                }
                else
                {
                    builder.IntegratedSecurity = true;
                }

                return OpenConnection(new SqlConnection(builder.ConnectionString), ref message);
            }

            if (dsn == null)
            {
                message = invalidCompanyFileConnection;
                return false;
            }

            OdbcConnectionStringBuilder odbcBuilder = new OdbcConnectionStringBuilder { Dsn = dsn.DSNName, Driver = dsn.Driver };

            odbcBuilder["UID"] = user;
            odbcBuilder["PWD"] = password;
            if (dsn.Is32BitDSN == Environment.Is64BitProcess)
            {
                return TestDSNConnect(dsn.Is32BitDSN ? "TestDSNConnect32.exe" : "TestDSNConnect64.exe", odbcBuilder.ConnectionString, ref message);
            }

            return OpenConnection(new OdbcConnection(odbcBuilder.ConnectionString), ref message);
        }

        /// <summary>
        /// Runs the test program with {Base64(GZip(UTF-8 connection string))}; exit code 0 is
        /// success, else its error output {Base64(UTF-8 message)} becomes the message.
        /// </summary>
        private bool TestDSNConnect(string program, string connectionString, ref string message)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(Path.Combine(ApplicationPath, program), String.Format("{{{0}}}", Convert.ToBase64String(GZip(Encoding.UTF8.GetBytes(connectionString)))))
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true
                };

                using (Process process = Process.Start(info))
                {
                    string error = process.StandardError.ReadToEnd().Trim();

                    process.WaitForExit();
                    if (process.ExitCode == 0)
                    {
                        return true;
                    }

                    try
                    {
                        message = Encoding.UTF8.GetString(Convert.FromBase64String(error.Trim('{', '}')));
                    }
                    catch (FormatException)
                    {
                        message = error;
                    }
                    return false;
                }
            }
            catch (Exception exception)
            {
                message = exception.Message;
                return false;
            }
        }

        private static byte[] GZip(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// The system and user DSNs (HKLM and HKCU SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources: value
        /// name DSN, value driver) whose driver matches the MYOB ODBC driver signature: first those
        /// of the process's own registry view, then those of the other bitness not yet listed.
        /// </summary>
        public List<DSNInfo> GetODBCConnections()
        {
            List<DSNInfo> connections = new List<DSNInfo>();
            RegistryView view32 = RegistryView.Registry32, view64 = RegistryView.Registry64;

            foreach (RegistryView view in Environment.Is64BitProcess ? new[] { view64, view32 } : new[] { view32, view64 })
            {
                foreach (RegistryHive hive in new[] { RegistryHive.LocalMachine, RegistryHive.CurrentUser })
                {
                    using (RegistryKey root = RegistryKey.OpenBaseKey(hive, view))
                    using (RegistryKey dataSources = root.OpenSubKey(ODBCDataSourcesKey))
                    {
                        foreach (string name in dataSources == null ? new string[0] : dataSources.GetValueNames())
                        {
                            string driver = Convert.ToString(dataSources.GetValue(name));

                            if (Regex.IsMatch(driver, myobODBCDriverSignature ?? String.Empty, RegexOptions.IgnoreCase) && !connections.Exists(c => c.DSNName.Equals(name, StringComparison.OrdinalIgnoreCase)))
                            {
                                connections.Add(new DSNInfo { DSNName = name, Driver = driver, Is32BitDSN = view == view32 });
                            }
                        }
                    }
                }
            }

            return connections;
        }

        /// <summary>
        /// The IRDB template file name (in irdbTemplates/) for the company: the advanced template
        /// for advanced organisations and for data sources other than MYOB_STD and MYOB_PAY.
        /// </summary>
        public string GetIRDBtemplateName(OrganisationDefinition org, CompanyDefinition company)
        {
            bool standard = "MYOB_STD".Equals(company.DBType, StringComparison.OrdinalIgnoreCase);
            bool payroll = "MYOB_PAY".Equals(company.DBType, StringComparison.OrdinalIgnoreCase);

            if (org.AdvancedDB == true || !(standard || payroll))
            {
                return advancedIRDBTemplate;
            }

            return payroll ? "MYOB_PAY.irdbt" : irdbTemplate;
        }

        /// <summary>
        /// The path for display: long paths keep their end after "..."; null gives "".
        /// </summary>
        public string ShortenFilePath(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return String.Empty;
            }
            if (path.Length <= MaxDisplayPathLength)
            {
                return path;
            }

            string tail = path.Substring(path.Length - (MaxDisplayPathLength - 3));
            int folderStart = tail.IndexOf(Path.DirectorySeparatorChar);

            return "..." + (folderStart >= 0 ? tail.Substring(folderStart) : tail);
        }

        #endregion
    }
}
