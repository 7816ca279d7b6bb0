/*
 * Drives Extract.DoExtract end to end against a local StandInServer and checks what it raises,
 * returns, uploads and reports for each kind of company connection. The Extract helper writes the
 * server's state file into a fresh folder, starts the server, builds an Extract whose URLs all
 * point at it, records the listed events, optionally logs a job as started, and runs one extract.
 * The Run it returns carries the result, message, events, server and import-file lines. Tests then
 * query the server's recorded requests and read the uploaded IRDB through Uploaded. CompanyFile
 * builds a company database from SQL statements, and Company wraps a path in a CompanyDefinition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ETLLib;
using Newtonsoft.Json.Linq;
using StandIn;
using Xunit;

namespace IXLAVO.Tests
{
    /// <summary>
    /// Not run beside other classes: the ODBC job sets ODBCINI for the whole process, which the
    /// importer that Extract starts inherits.
    /// </summary>
    [CollectionDefinition("Extract", DisableParallelization = true)]
    public class ExtractCollection
    {
    }

    [Collection("Extract")]
    public class ExtractTests
    {
        /// <summary>
        /// Splits a connection setting at its first bar, since \w+ cannot match one. For
        /// "ODBC|Dsn=ExtractTestDSN;…", ConnectionType is "ODBC" and ConnectionString is everything
        /// after the bar.
        /// </summary>
        const string Regex = @"^(?<ConnectionType>\w+)\|(?<ConnectionString>.+)$";
        const int Customers = 3000;

        /// <summary>
        /// Every event recorded by the helper, hooked up by name through reflection. A name that is
        /// not an event of Extract makes GetEvent return null, and the hook-up then throws.
        /// </summary>
        static readonly string[] Events = { "DisplayApplicationStatus", "DisplayExtractStatus", "InExtract", "InUpload", "ExtractComplete", "ExtractStatus", "ExtractEndTime", "UploadStartTime", "UploadEndTime", "DisplayMessageBox" };

        /// <summary>
        /// A company file with the stand-in tables; the customers hold random text, so their
        /// archive needs several upload chunks.
        /// </summary>
        static string CompanyFile(string folder)
        {
            // The recursive CTE numbers rows 1 to Customers. Each row gets 32 and 64 random hex
            // characters, a NULL Email and a balance of i / 4.0.
            return TestSupport.CreateCompanyFile(Path.Combine(folder, "Clearwater.myo"),
                "CREATE TABLE Accounts(AccountID INTEGER, AccountNumber TEXT, AccountName TEXT, AccountType TEXT, CurrentBalance REAL)",
                "INSERT INTO Accounts VALUES(1, '1-1000', 'Bank', 'Asset', 12.5)",
                "CREATE TABLE Customers(CardRecordID INTEGER, CardIdentification TEXT, Name TEXT, Email TEXT, CurrentBalance REAL)",
                String.Format("INSERT INTO Customers WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < {0}) SELECT i, hex(randomblob(16)), hex(randomblob(32)), NULL, i / 4.0 FROM n", Customers));
        }

        static CompanyDefinition Company(string dbType, string path)
        {
            // Only "MYOB_STD" takes MYOB_STD.irdbt; every other type, including "MYOB_AR2012" and
            // "SQLSERVER" below, gets ODBC.irdbt. Serial key ORG1 and company code 3 are what the
            // IRDB-ORG1-03 names in the assertions match.
            return new CompanyDefinition
            {
                CompanyID = 11, OrganisationSerialKey = "ORG1", CompanyCode = 3, CompanyName = "Clearwater", CompanyCountry = "AU", DBType = dbType,
                AccountingPath = path, AccountingType = TestSupport.MYOBDriver, AR2012Mode = "O", SchemaType = "ARL",
                AccountingIRDBExportTemplate = Path.Combine(TestSupport.Bin, "irdbTemplates", dbType == "MYOB_STD" ? "MYOB_STD.irdbt" : "ODBC.irdbt")
            };
        }

        /// <summary>
        /// One run of DoExtract against the stand-in server, for a pending job (logged as started
        /// first, as the callers do) when one is given.
        /// </summary>
        class Run
        {
            public bool Result;
            /// <summary>
            /// Filled by ref from DoExtract; the success test expects it to stay null.
            /// </summary>
            public string Message;
            /// <summary>
            /// One "Name=value" entry per raise, in raise order. DateTime senders are written as
            /// "time" and null senders as "null".
            /// </summary>
            public List<string> Raised = new List<string>();
            public StandInServer Server;
            public string Uploads;
            /// <summary>
            /// Lines of the .imp files at the last ExtractComplete raise, or null if the data
            /// folder did not exist then. ExtractComplete is also raised false at the start, so a
            /// later raise overwrites that snapshot.
            /// </summary>
            public string[] ImportFile;
        }

        static Run Extract(CompanyDefinition company, JObject state, ETL_Desktop job, bool serviceMode = true, bool copyDB = false, string irdbTemplate = "MYOB_STD.irdbt", string force32Bit = "{\"Force32Bit\":[]}", string arlFolder = null)
        {
            string folder = TestSupport.NewFolder();
            string statePath = Path.Combine(folder, "state.json");
            // Written before the server is created, because the server is given this path.
            File.WriteAllText(statePath, state.ToString());
            Run run = new Run { Uploads = Path.Combine(folder, "uploads") };
            ETL_LogDirectory log = new ETL_LogDirectory
            {
                MDBDataDirectory = Path.Combine(folder, "ir_extract_data"),
                LogDirectory = Path.Combine(folder, "ir_intranet_docs"),
                SyncDirectory = Path.Combine(folder, "ir_sync"),
                IRDBInstallDirectory = TestSupport.Bin
            };
            OrganisationDefinition organisation = new OrganisationDefinition { OrganisationID = "ORG1", IROrganisationID = 7, OrganisationCountryCode = "AU", AdvancedDB = false };
            // The using block disposes the server once DoExtract returns. Tests still call
            // run.Server.Received afterwards, so the recorded requests must stay readable after
            // disposal.
            using (run.Server = new StandInServer(StandInServer.FreePrefix(), statePath, arlFolder, run.Uploads))
            {
                run.Server.Start();
                string ws = run.Server.Prefix + "api";
                Extract extract = new Extract("CloudConnector", "Cloud Connector", "sue@example.com", "KEY1", organisation, company, log, ws, run.Server.Prefix + "UploadFile.asmx",
                    "ODBC", "Driver={{{0}}};Database={1};UID={2};PWD={3};NoCreat=1", "Driver={{{0}}};Database={1};UID={2};PWD={3};NoCreat=1", "^(MYO|ABSS)", Regex,
                    irdbTemplate, "ODBC.irdbt", "http://127.0.0.1/", force32Bit, "master", "ODBC.irdbt", copyDB, true, false, "Driver Manager]", "[28000]",
                    "Cannot create <Directory>: <MESSAGE>", "Cannot download the Extract Template.", "Invalid Company File Connection Selection.", "<MESSAGE> Error: <ERRORMESSAGE>",
                    "ERROR deleting file %s: %e", "ERROR moving file <sourcefile> to <targetfile>", "Company file does not exist: <Company>.", "Creating extract file for <CompanyName>",
                    "Extracting <PayrollData> data", "The selected company file is not valid <<Message>>.", "Invalid payroll file.", "No data downloaded.", "<None>",
                    "Synced <companyname>", "All synced", "Syncing <companyname>", "Uploading", "Verifying", "Scheduling <companydesc>", "Invalid country.",
                    false, ws, run.Server.Prefix + "UploadFile.asmx", "http://127.0.0.1/", false, null, "CloudConnector.ini", "Cloud Connector", null, true, run.Server.Prefix + "AccountRight");
                foreach (string name in Events)
                {
                    // In C# each foreach iteration has a fresh name variable, so every handler
                    // records its own event name.
                    typeof(Extract).GetEvent(name).AddEventHandler(extract, new EventHandler((sender, e) => run.Raised.Add(String.Format("{0}={1}", name, sender is DateTime ? "time" : sender ?? "null"))));
                }
                // The import file as the extract ends (a success then removes it).
                extract.ExtractComplete += (sender, e) => run.ImportFile = Directory.Exists(log.MDBDataDirectory) ? Directory.GetFiles(log.MDBDataDirectory, "*.imp").SelectMany(File.ReadAllLines).ToArray() : null;
                if (job != null)
                {
                    // The started-log works on a clone passed by ref, so the job handed to
                    // DoExtract keeps its own fields. A refused start-log fails the test with
                    // startMessage as the reason.
                    ETL_Desktop started = job.Clone();
                    started.DateStarted = DateTime.Now;
                    string startMessage = null;
                    Assert.True(extract.LogDesktopOperationStart(ref started, ws, ref startMessage), startMessage);
                }
                // run.Message is passed by ref directly, so the Run holds whatever message
                // DoExtract leaves.
                run.Result = extract.DoExtract((int?)company.CompanyID, DateTime.Now, ref run.Message, true, String.Format("{0} NOPROMPT", company.CompanyCountry), true, job, serviceMode, new List<int> { 1000 }, 100, 5);
            }
            return run;
        }

        /// <summary>
        /// The uploaded archive, unpacked by DecompressArchive at the stand-in.
        /// </summary>
        static DataSet Uploaded(Run run)
        {
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(Path.Combine(run.Uploads, "IRDB-ORG1-03.irdb"));
            return dataSet;
        }

        [Fact]
        public void MyobCompanyIsExtractedUploadedInChunksAndScheduled()
        {
            // OperationID 41 must come back in the schedule and both poll calls, and Email = true
            // in the schedule.
            ETL_Desktop job = new ETL_Desktop { OperationID = 41, OrganisationID = 7, CompanyID = 11, OperationType = "EXTRACT", Email = true };
            Run run = Extract(Company("MYOB_STD", CompanyFile(TestSupport.NewFolder())), new JObject(), job);

            Assert.True(run.Result, run.Message);
            Assert.Null(run.Message);
            // The first six entries reset the flags as the extract begins, with the three time
            // events sent null. Extraction, upload, verification and scheduling then announce
            // themselves in turn, and the last four entries mark success.
            Assert.Equal(new[]
            {
                "ExtractComplete=False", "ExtractStatus=False", "InUpload=False", "ExtractEndTime=null", "UploadStartTime=null", "UploadEndTime=null", "InExtract=True",
                "DisplayExtractStatus=", "DisplayApplicationStatus=Syncing Clearwater", "DisplayApplicationStatus=Extracting Clearwater data",
                "ExtractEndTime=time", "InExtract=False", "UploadStartTime=time", "InUpload=True", "DisplayExtractStatus=", "DisplayApplicationStatus=Uploading",
                "DisplayApplicationStatus=Verifying", "DisplayApplicationStatus=Scheduling Clearwater", "UploadEndTime=time", "InUpload=False",
                "ExtractComplete=True", "ExtractStatus=True", "DisplayExtractStatus=", "DisplayApplicationStatus=Synced Clearwater"
            }, run.Raised);

            JObject[] chunks = run.Server.Received("ReceiveExtract");
            Assert.True(chunks.Length > 1);
            // Chunks must arrive in order at consecutive 65536-byte offsets: chunk 0 at 0, chunk 1
            // at 65536, chunk 2 at 131072. JSON integers read back as long, hence the casts.
            Assert.Equal(chunks.Select((c, i) => (long)i * 65536), chunks.Select(c => (long)c["Body"]["fileOffSet"]));
            Assert.All(chunks, c => Assert.Equal("IRDB-ORG1-03.zip", (string)c["Body"]["fileName"]));
            // Single also checks that the archive was decompressed exactly once.
            Assert.True((bool)run.Server.Received("DecompressArchive").Single()["Body"]["Result"]);
            DataTable customers = Uploaded(run).Tables["Customers"];
            Assert.Equal(Customers, customers.Rows.Count);
            // The last row has i = 3000, so its balance is 3000 / 4.0 = 750.
            Assert.Equal(750.0, Convert.ToDouble(customers.Rows[Customers - 1]["CurrentBalance"]));

            JToken import = run.Server.Received("Import/Schedule").Single()["Body"];
            // Numbers in the recorded JSON bodies read back as long, hence 7L, 11L and 41L.
            Assert.Equal(new object[] { 7L, 11L, 41L, true }, new object[] { (long)import["OrganisationID"], (long)import["CompanyID"], (long)import["DesktopOperationID"], (bool)import["Email"] });
            Assert.Equal(41L, (long)run.Server.Received("Poll/Start").Single()["Body"]["OperationID"]);
            JToken complete = run.Server.Received("Poll/Complete").Single()["Body"];
            Assert.Equal(new object[] { 41L, true }, new object[] { (long)complete["OperationID"], (bool)complete["OperationSuccessful"] });
        }

        [Fact]
        public void AccountRightLiveCompanyIsExtractedForTheListedEndpoints()
        {
            string arl = Path.Combine(TestSupport.NewFolder(), "arl");
            string fileId = Guid.NewGuid().ToString();
            Guid[] customers = { Guid.NewGuid(), Guid.NewGuid() };
            Directory.CreateDirectory(Path.Combine(arl, fileId, "Contact"));
            // The file ID doubles as the company's AccountingPath below. The listed password
            // matches the AccountingPassword set there.
            File.WriteAllText(Path.Combine(arl, "companyfiles.json"), new JArray(new JObject { ["Id"] = fileId, ["Name"] = "Clearwater", ["ProductVersion"] = "2019.4", ["Country"] = "AU", ["Password"] = "secret" }).ToString());
            File.WriteAllText(Path.Combine(arl, fileId, "Contact", "Customer.json"), new JArray(customers.Select(uid => new JObject { ["UID"] = uid, ["CompanyName"] = "Customer" })).ToString());
            File.WriteAllText(Path.Combine(arl, fileId, "Contact", "Supplier.json"), new JArray(new JObject { ["UID"] = Guid.NewGuid(), ["CompanyName"] = "Supplier" }).ToString());
            CompanyDefinition company = Company("MYOB_AR2012", fileId);
            company.AR2012Mode = "L";
            company.AccountingPassword = "secret";
            // Only /Contact/Customer is listed for schema ARL and country AU. Supplier.json is
            // served, but its table must stay empty in the upload.
            JObject state = new JObject { ["ExtractTables"] = new JArray(new JObject { ["SchemaType"] = "ARL", ["CountryCode"] = "AU", ["Table"] = "/Contact/Customer" }) };

            // No job, so nothing is logged as started and no poll calls are checked.
            Run run = Extract(company, state, null, arlFolder: arl);

            Assert.True(run.Result, run.Message);
            DataSet irdb = Uploaded(run);
            // Customer rows keep the order of Customer.json, and their UIDs read back as Guid.
            Assert.Equal(customers, irdb.Tables["Customer"].Rows.Cast<DataRow>().Select(r => (Guid)r["Customer_UID"]));
            Assert.Empty(irdb.Tables["Supplier"].Rows);
            Assert.Single(run.Server.Received("Import/Schedule"));
        }

        [Fact]
        public void OdbcCompanyIsExtractedThroughItsDsnWithThe32BitImporter()
        {
            string folder = TestSupport.NewFolder();
            string odbcIni = Path.Combine(folder, "odbc.ini");
            // The DSN's database is the generated company file, created in the same folder as
            // odbc.ini.
            File.WriteAllText(odbcIni, String.Format("[ExtractTestDSN]\nDriver={0}\nDatabase={1}\n", TestSupport.MYOBDriver, CompanyFile(folder)));
            // ODBCINI is process-wide, so the previous value is kept for the finally block. The
            // Extract collection keeps other classes from running meanwhile.
            string saved = Environment.GetEnvironmentVariable("ODBCINI");
            Environment.SetEnvironmentVariable("ODBCINI", odbcIni);
            // Registered as a user DSN; UserDSN with null removes it again in finally.
            TestSupport.UserDSN("ExtractTestDSN", TestSupport.MYOBDriver);
            try
            {
                // Force32Bit lists "ODBC", so this connection type takes the 32-bit importer path.
                Run run = Extract(Company("ODBC", "ODBC|Dsn=ExtractTestDSN;UID=sue;PWD=secret"), new JObject(), null, force32Bit: "{\"Force32Bit\":[\"ODBC\"]}");

                Assert.True(run.Result, run.Message);
                // The .imp line holds the whole setting after "CONNECTION ", type and bar
                // included, not only the part the Regex captures as ConnectionString.
                Assert.Contains("CONNECTION ODBC|Dsn=ExtractTestDSN;UID=sue;PWD=secret", run.ImportFile);
                Assert.Equal(Customers, Uploaded(run).Tables["Customers"].Rows.Count);
                Assert.Single(run.Server.Received("Import/Schedule"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ODBCINI", saved);
                TestSupport.UserDSN("ExtractTestDSN", null);
            }
        }

        [Fact]
        public void SqlServerCompanyIsImportedThroughSqlClient()
        {
            // No SQL Server runs here: SqlClient's connection error (its "(provider: …)" text).
            const string connection = "SQLSERVER|Data Source=localhost,1;Initial Catalog=Sales;User ID=sue;Password=secret;Connect Timeout=1";

            // Port 1 and a one-second timeout make the connection attempt fail quickly.
            Run run = Extract(Company("SQLSERVER", connection), new JObject(), null);

            // The run fails, yet the import file was written. The message is the "No data
            // downloaded." text followed by SqlClient's own error.
            Assert.False(run.Result);
            Assert.Contains("CONNECTION " + connection, run.ImportFile);
            Assert.StartsWith("No data downloaded. ", run.Message);
            Assert.Contains("(provider: ", run.Message);
        }

        [Theory]
        [InlineData("company file missing")]
        [InlineData("template missing")]
        [InlineData("upload refused")]
        public void FailureIsReturnedAndTheJobCompletedAsFailed(string failure)
        {
            ETL_Desktop job = new ETL_Desktop { OperationID = 42, OrganisationID = 7, CompanyID = 11, OperationType = "EXTRACT" };
            // Only the first case points at a missing path. The others get a real company file, so
            // their failures come later in the run.
            CompanyDefinition company = Company("MYOB_STD", failure == "company file missing" ? "/nonexistent/Clearwater.myo" : CompanyFile(TestSupport.NewFolder()));
            JObject state = new JObject();
            // The default expectation is the company-file message with <Company> replaced by the
            // path; the later cases overwrite it.
            string expected = "Company file does not exist: /nonexistent/Clearwater.myo.";
            if (failure == "template missing")
            {
                // The failing template is set on the company; the irdbTemplate argument below is
                // the same in every case.
                company.AccountingIRDBExportTemplate = "/nonexistent/MYOB_STD.irdbt";
                expected = "Cannot download the Extract Template.";
            }
            if (failure == "upload refused")
            {
                state["Fail"] = new JObject { ["ReceiveExtract"] = new JObject { ["StatusCode"] = 500, ["Message"] = "Disk full" } };
                expected = "Disk full";
            }

            // All three cases run outside service mode with copyDB on.
            Run run = Extract(company, state, job, serviceMode: false, copyDB: true, irdbTemplate: "Missing.irdbt");

            Assert.False(run.Result);
            Assert.Equal(expected, run.Message);
            // Only the last three events are compared, since each failure stops at a different
            // point. Every case ends by clearing the status display.
            Assert.Equal(new[] { "ExtractComplete=False", "ExtractStatus=False", "DisplayExtractStatus=CLEAR" }, run.Raised.Skip(run.Raised.Count - 3));
            // A failed run schedules no import but still completes the job, with
            // OperationSuccessful false and the same message.
            Assert.Empty(run.Server.Received("Import/Schedule"));
            JToken complete = run.Server.Received("Poll/Complete").Single()["Body"];
            Assert.Equal(new object[] { 42L, false, expected }, new object[] { (long)complete["OperationID"], (bool)complete["OperationSuccessful"], (string)complete["OperationMessage"] });
        }
    }
}
