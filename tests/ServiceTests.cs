/*
 * Runs the connector service inside the test process against an HTTP server that records each
 * request and serves JSON state from a file. The constructor builds a folder with the importer,
 * templates, a SQLite company file, an ODBC DSN, AccountRight-style company files and the server's
 * state, then points the service's settings at that server. Tests drive the service's private
 * methods through reflection, add pending jobs by editing the state file, rewrite the INI while
 * the service watches it, and assert on the requests recorded, the INI's Sync key, the service log
 * and the uploaded .irdb files.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using StandIn;
using Xunit;
using Settings = IXLAVO.Properties.Settings;

namespace IXLAVO.Tests
{
    /// <summary>
    /// Not run beside other classes: the service's settings are one per process, and the ODBC
    /// company's DSN file (ODBCINI) is set for the whole process.
    /// </summary>
    [CollectionDefinition("Service", DisableParallelization = true)]
    public class ServiceCollection
    {
    }

    /// <summary>
    /// The service against the stand-in server in-process. Its folder (ApplicationPath, the
    /// DesktopConnectorPathOverride setting) is a new folder holding the importer, the templates
    /// and the INI; start, the poll tick, the interval tick, stop and the crash handler are the
    /// service's own methods, called without waiting for its timers.
    /// </summary>
    [Collection("Service")]
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// Id of the one AccountRight company file; it is the folder name under arl and the
        /// AccountingPath of slots 2 and 5.
        /// </summary>
        const string ArlFile = "5a3b7d2e-0c1f-4e8a-9b6d-2f4e6a8c0d11";

        readonly string folder = TestSupport.NewFolder();
        readonly string odbcIni;
        /// <summary>
        /// Read when the fields are initialised, before the constructor sets ODBCINI, so Dispose
        /// can put back the process's own value.
        /// </summary>
        readonly string savedOdbcIni = Environment.GetEnvironmentVariable("ODBCINI");
        readonly StandInServer server;
        readonly BIForCloudConnectorService service;

        public ServiceTests()
        {
            // The service runs from this folder, so the importer's files (those starting "irdb")
            // and the templates are copied in beside it.
            foreach (string file in Directory.GetFiles(TestSupport.Bin, "irdb*"))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            Directory.CreateDirectory(Path.Combine(folder, "irdbTemplates"));
            foreach (string file in Directory.GetFiles(Path.Combine(TestSupport.Bin, "irdbTemplates")))
            {
                File.Copy(file, Path.Combine(folder, "irdbTemplates", Path.GetFileName(file)));
            }

            // The Accounts table is what slot 1 must upload and the Customers table is what slot 3
            // must upload through the DSN.
            string companyFile = TestSupport.CreateCompanyFile(Path.Combine(folder, "Clearwater.myo"),
                "CREATE TABLE DataFileInformation(CompanyName TEXT)",
                "INSERT INTO DataFileInformation VALUES('Clearwater')",
                "CREATE TABLE Accounts(AccountID INTEGER, AccountNumber TEXT, AccountName TEXT, AccountType TEXT, CurrentBalance REAL)",
                "INSERT INTO Accounts VALUES(1, '1-1000', 'Bank', 'Asset', 12.5)",
                "CREATE TABLE Customers(CardRecordID INTEGER, CardIdentification TEXT, Name TEXT, Email TEXT, CurrentBalance REAL)",
                "INSERT INTO Customers VALUES(1, 'CUS001', 'Acme', NULL, 420)");
            odbcIni = Path.Combine(folder, "odbc.ini");
            // unixODBC resolves ServiceTestDSN from this file through ODBCINI, while the registry
            // entry added next is where the program lists its DSNs; both are needed to open it.
            File.WriteAllText(odbcIni, String.Format("[ServiceTestDSN]\nDriver={0}\nDatabase={1}\n", TestSupport.MYOBDriver, companyFile));
            Environment.SetEnvironmentVariable("ODBCINI", odbcIni);
            TestSupport.UserDSN("ServiceTestDSN", TestSupport.MYOBDriver);

            string arl = Path.Combine(folder, "arl");
            Directory.CreateDirectory(Path.Combine(arl, ArlFile, "Contact"));
            // The listed password is "secret", so slot 2, which passes "secret", logs in, and slot
            // 5, which passes "wrong", fails with an invalid-password message.
            File.WriteAllText(Path.Combine(arl, "companyfiles.json"), "[{\"Id\":\"" + ArlFile + "\",\"Name\":\"Clearwater Live\",\"LibraryPath\":\"Clearwater Live\",\"ProductVersion\":\"2019.4\",\"Country\":\"AU\",\"Password\":\"secret\"}]");
            File.WriteAllText(Path.Combine(arl, ArlFile, "Company.json"), "{\"CompanyName\":\"Clearwater Live\"}");
            // This Customer.json is the data behind the Customer table expected for slot 2,
            // matched by the /Contact/Customer entry in ExtractTables.
            File.WriteAllText(Path.Combine(arl, ArlFile, "Contact", "Customer.json"), "[{\"UID\":\"" + Guid.NewGuid() + "\",\"CompanyName\":\"Acme\",\"IsIndividual\":false,\"IsActive\":true,\"CurrentBalance\":420}]");

            // Slots 1 to 3 are a working desktop file, AccountRight file and DSN; slots 4 to 6
            // fail as a missing file, a wrong password and an unknown DSN. PollInterval 45 is the
            // server's value that overrides the 30-minute setting.
            JObject state = new JObject
            {
                ["Organisation"] = new JObject { ["OrganisationID"] = "ORG1", ["IROrganisationID"] = 7, ["OrganisationName"] = "Clearwater Group", ["OrganisationCountryCode"] = "AU", ["AdvancedDB"] = false },
                ["CompanySlots"] = new JArray(
                    Slot(1, "MYOB_STD", companyFile, null),
                    Slot(2, "MYOB_AR2012", ArlFile, "secret"),
                    Slot(3, "ODBC", "ODBC|DSN=ServiceTestDSN", null),
                    Slot(4, "MYOB_STD", Path.Combine(folder, "Missing.myo"), null),
                    Slot(5, "MYOB_AR2012", ArlFile, "wrong"),
                    Slot(6, "ODBC", "ODBC|DSN=NoSuchDSN", null)),
                ["PendingJobs"] = new JArray(),
                ["ExtractTables"] = new JArray(new JObject { ["SchemaType"] = "ARL", ["CountryCode"] = "AU", ["Table"] = "/Contact/Customer" }),
                ["PollInterval"] = 45
            };
            File.WriteAllText(Path.Combine(folder, "state.json"), state.ToString());
            // The server is built here but not started; each test starts it, and one starts it
            // only after the service, to show that the service waits.
            server = new StandInServer(StandInServer.FreePrefix(), Path.Combine(folder, "state.json"), arl, Path.Combine(folder, "uploads"));

            Settings.Default["DesktopConnectorPathOverride"] = folder;
            Settings.Default["PollPeriodMinutes"] = 30;
            Settings.Default["BIForMYOBWSURL"] = server.Prefix + "api";
            Settings.Default["UploadFileWSURL"] = server.Prefix + "UploadFile.asmx";
            Settings.Default["BIForMYOBParentURL"] = server.Prefix.TrimEnd('/');
            Settings.Default["ARLBaseURI"] = server.Prefix + "AccountRight";
            service = new BIForCloudConnectorService();
            // RuntimeMode S with a fingerprint is the default INI; tests that need another rewrite
            // it.
            Ini("S", true);
        }

        public void Dispose()
        {
            // The timers are private fields, disposed so they cannot fire into the next test; the
            // null check covers a test that never started the service.
            foreach (string timer in new[] { "SyncTimer", "SyncIntervalTimer" })
            {
                ((IDisposable)typeof(BIForCloudConnectorService).GetField(timer, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service))?.Dispose();
            }
            server.Dispose();
            Environment.SetEnvironmentVariable("ODBCINI", savedOdbcIni);
            TestSupport.UserDSN("ServiceTestDSN", null);
        }

        /// <summary>
        /// CompanyID is 100 plus the slot number, the same number Jobs puts in each job, so a job
        /// for slot n targets company n.
        /// </summary>
        static JObject Slot(int slot, string dbType, string path, string password)
        {
            return new JObject
            {
                ["Slot"] = slot, ["Used"] = true, ["DesktopFile"] = true,
                ["Company"] = new JObject
                {
                    ["CompanyID"] = 100 + slot, ["CompanyCode"] = slot, ["OrganisationSerialKey"] = "ORG1", ["CompanyName"] = "Company " + slot, ["CompanyCountry"] = "AU",
                    ["DBType"] = dbType, ["AccountingPath"] = path, ["AccountingType"] = TestSupport.MYOBDriver, ["AR2012Mode"] = "L", ["SchemaType"] = "ARL",
                    ["AccountingUserName"] = "Administrator", ["AccountingPassword"] = password, ["CloudSync"] = true
                }
            };
        }

        /// <summary>
        /// Changes the state file as the server has it now (it marks the jobs it handed out).
        /// </summary>
        void State(Action<JObject> change)
        {
            string path = Path.Combine(folder, "state.json");
            JObject current = JObject.Parse(File.ReadAllText(path));
            change(current);
            File.WriteAllText(path, current.ToString());
        }

        /// <summary>
        /// Adds a pending EXTRACT job for each slot given, numbered on from 1.
        /// </summary>
        void Jobs(params int[] slots)
        {
            State(current =>
            {
                JArray jobs = (JArray)current["PendingJobs"];
                foreach (int slot in slots)
                {
                    // The id is the count before the add, and handed-out jobs stay in the array,
                    // so ids keep rising across calls: Jobs(4, 5, 6, 1) gives 1 to 4, and a later
                    // Jobs(2, 4) gives 5 and 6.
                    jobs.Add(new JObject { ["OperationID"] = jobs.Count + 1, ["OrganisationID"] = 7, ["CompanyID"] = 100 + slot, ["OperationType"] = "EXTRACT" });
                }
            });
        }

        void Ini(string runtimeMode, bool fingerprint, string extra = "")
        {
            // Sync starts as N; extra lines go after it, so a key given again in extra follows the
            // first one.
            string text = String.Format("[Cloud Connector]\r\nRuntimeMode={0}\r\nSync=N\r\n{1}", runtimeMode, extra);
            if (fingerprint)
            {
                // The fingerprint is UTF-8 JSON with the login, serial key and API key,
                // gzip-compressed and then base64-encoded.
                using (MemoryStream memory = new MemoryStream())
                {
                    using (StreamWriter writer = new StreamWriter(new GZipStream(memory, CompressionMode.Compress), Encoding.UTF8))
                    {
                        writer.Write("{\"LoginID\":\"sue@example.com\",\"OrgSerialKey\":\"ORG1\",\"APIKey\":\"KEY1\"}");
                    }
                    // ToArray is read only after the writer's using has closed the gzip stream,
                    // which is needed so the compressed data is complete; ToArray still works on
                    // the closed MemoryStream.
                    text += "FingerPrint=" + Convert.ToBase64String(memory.ToArray()) + "\r\n";
                }
            }
            File.WriteAllText(Path.Combine(folder, "CloudConnector.ini"), text);
        }

        string IniValue(string key)
        {
            // Returns the value on the first line starting with the key and "=", or null when no
            // line does.
            return File.ReadAllLines(Path.Combine(folder, "CloudConnector.ini")).Where(l => l.StartsWith(key + "=")).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();
        }

        string Log
        {
            get { return File.ReadAllText(Path.Combine(folder, "ir_intranet_docs", "BIForCloudConnectorService.txt")); }
        }

        object Call(string method, params object[] args)
        {
            // The service's timer handlers and lifecycle methods are not public, so they are
            // invoked through reflection with both public and non-public flags.
            return typeof(BIForCloudConnectorService).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(service, args);
        }

        object Member(string property)
        {
            return typeof(BIForCloudConnectorService).GetProperty(property, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
        }

        static void WaitFor(Func<bool> condition)
        {
            // Up to 200 checks 100 ms apart, about 20 seconds; the final assert turns a timeout
            // into a test failure.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// The service's start as OnStart runs it, without its thread.
        /// </summary>
        void Start()
        {
            service.CreateDirectories();
            Call("StartPolling");
        }

        /// <summary>
        /// One poll run, watching the INI's Sync key while it runs; the completed jobs by id.
        /// </summary>
        JToken[] Poll(out bool syncSeen)
        {
            // The poll runs on its own thread so the INI can be sampled every 10 ms while it runs;
            // seeing Sync=Y shows the service raised the flag during the run.
            Thread run = new Thread(service.CheckPendingJobs);
            bool seen = false;
            run.Start();
            while (!run.Join(10))
            {
                seen |= IniValue("Sync") == "Y";
            }
            syncSeen = seen;
            // The server keeps every request it receives, so this returns all completions so far,
            // not only the ones from this run.
            return server.Received("Poll/Complete").Select(c => c["Body"]).ToArray();
        }

        [Fact]
        public void StartWaitsForTheCloudServiceLogsInResetsJobsAndTakesTheServersInterval()
        {
            // The INI starts with Sync=Y in it, and the final assert expects N afterwards.
            Ini("S", true, "Sync=Y\r\n");
            service.Start();
            // The server starts only after a second, so the log lines checked below show the
            // service retried its connection until the server answered.
            Thread.Sleep(1000);
            server.Start();
            WaitFor(() => File.Exists(Path.Combine(folder, "ir_intranet_docs", "BIForCloudConnectorService.txt")) && Log.Contains("Initial poll interval"));

            Assert.Contains(String.Format("Checking network connectivity to {0}api . .", server.Prefix), Log);
            Assert.Contains(String.Format("Connected to {0}api successfully", server.Prefix), Log);
            Assert.Contains("Initial poll interval: 45 minutes (overridden by server)", Log);
            // The login header comes from the fingerprint's LoginID, which shows the fingerprint
            // was decoded before the reset was sent.
            Assert.Equal("sue@example.com", (string)server.Received("Poll/Reset").Single()["Headers"]["X-LoginID"]);
            Assert.Equal("N", IniValue("Sync"));
        }

        /// <summary>
        /// Each slot yields a different table: slot 1 uses the desktop company file, slot 2 the
        /// AccountRight Customer.json, and slot 3 the company file reached through the DSN.
        /// </summary>
        [Theory]
        [InlineData(1, "Accounts")]
        [InlineData(2, "Customer")]
        [InlineData(3, "Customers")]
        public void PollExtractsAndUploadsThePendingJobsCompany(int slot, string table)
        {
            server.Start();
            Start();
            Jobs(slot);

            JToken[] completed = Poll(out bool syncSeen);

            Assert.True(syncSeen);
            Assert.Equal("N", IniValue("Sync"));
            Assert.Equal(1, (int)server.Received("Poll/Start").Single()["Body"]["OperationID"]);
            Assert.True((bool)completed.Single()["OperationSuccessful"], (string)completed.Single()["OperationMessage"]);
            Assert.True((bool)server.Received("DecompressArchive").Single()["Body"]["Result"]);
            Assert.Equal(100 + slot, (int)server.Received("Import/Schedule").Single()["Body"]["CompanyID"]);
            DataSet irdb = new DataSet();
            // The upload is named from the serial key and the two-digit company code; slot 3, for
            // example, gives IRDB-ORG1-03.irdb, read back as DataSet XML.
            irdb.ReadXml(Path.Combine(folder, "uploads", String.Format("IRDB-ORG1-{0:00}.irdb", slot)));
            Assert.NotEmpty(irdb.Tables[table].Rows);
        }

        [Fact]
        public void JobsFailingTheServicesChecksAreCompletedAsFailedAndTheNextJobRuns()
        {
            server.Start();
            Start();
            // The first poll runs jobs 1 to 4: slots 4, 5 and 6 fail, and slot 1 succeeds.
            Jobs(4, 5, 6, 1);
            Poll(out bool syncSeen);
            // A new free prefix with no server listening gives an AccountRight address that
            // refuses connections.
            string closed = StandInServer.FreePrefix() + "AccountRight";
            Ini("S", true, "APIBaseURI=" + closed + "\r\n");
            // Jobs 5 and 6 run under the changed INI: slot 2 cannot reach AccountRight and slot 4
            // is still missing.
            Jobs(2, 4);

            JToken[] completed = Poll(out syncSeen);

            // Both polls' completions together, in id order; only job 4, for slot 1, succeeds.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, completed.Select(c => (int)c["OperationID"]));
            Assert.Equal(new[] { false, false, false, true, false, false }, completed.Select(c => (bool)c["OperationSuccessful"]));
            Assert.Equal(String.Format("Company file '{0}' not found", Path.Combine(folder, "Missing.myo")), (string)completed[0]["OperationMessage"]);
            Assert.Equal("Invalid MYOB password for user Administrator", (string)completed[1]["OperationMessage"]);
            Assert.StartsWith("ERROR [IM002] [unixODBC][Driver Manager]Data source name not found", (string)completed[2]["OperationMessage"]);
            // Index 4 is job 5, the AccountRight job run against the closed address.
            Assert.Equal(String.Format("AccountRight Live API Service ({0}) not available / not accepting connections", closed), (string)completed[4]["OperationMessage"]);
            // Only the one successful job is scheduled for import; failed jobs are completed
            // without a schedule.
            Assert.Single(server.Received("Import/Schedule"));
            Assert.Equal("N", IniValue("Sync"));
        }

        [Fact]
        public void IntervalTickReschedulesAndTheIniWatchDisablesTheServiceAndPicksUpALaterFingerPrint()
        {
            server.Start();
            // Without a fingerprint at start the service keeps the 30-minute setting.
            Ini("S", false);
            Start();
            Assert.Contains("Initial poll interval: 30 minutes", Log);
            Assert.Null(Member("Fingerprint"));

            Ini("S", true);
            // The service picks up the rewritten INI on its own, and the test waits until the
            // fingerprint is seen.
            WaitFor(() => Member("Fingerprint") != null);
            Call("IntervalTimerFired", new object[] { null });
            Assert.Contains("Process using auth ID = sue@example.com", Log);
            Assert.Contains("New poll interval: 45 minutes", Log);

            // Changing the server's interval shows that every interval tick asks the server again
            // rather than keeping 45.
            State(current => current["PollInterval"] = 20);
            Call("IntervalTimerFired", new object[] { null });
            Assert.Contains("New poll interval: 20 minutes", Log);

            Ini("L", true);
            WaitFor(() => !(bool)Member("ServiceEnabled"));
            // Two ticks while disabled must log the disabled message only once.
            Call("TimerFired", new object[] { null });
            Call("TimerFired", new object[] { null });
            Assert.Single(Log.Split('\n'), l => l.Contains("Service in disabled state"));
        }

        [Fact]
        public void AnEmptyOrUnreadableFingerPrintFailsTheLoginAndABadBatchSizeIsSkipped()
        {
            server.Start();
            Start();
            Jobs(2);

            // An empty string and a non-base64 string both go through the poll, the interval tick
            // and the reset without starting the pending job.
            foreach (string fingerPrint in new[] { "", "not a fingerprint" })
            {
                Ini("S", false, "FingerPrint=" + fingerPrint + "\r\n");
                WaitFor(() => (string)Member("Fingerprint") == fingerPrint);
                service.CheckPendingJobs();
                Call("IntervalTimerFired", new object[] { null });
                Assert.False((bool)Call("ResetJobs"));
            }
            Assert.Empty(server.Received("Poll/Start"));

            // The batch size list has an empty and a non-numeric entry, and the job must still
            // succeed with them skipped.
            Ini("S", true, "APIMaxRecords=1,,x\r\n");
            // The readable fingerprint is the only one longer than 20 characters; "not a
            // fingerprint" has 17, so the wait ends only when the real one is read.
            WaitFor(() => ((string)Member("Fingerprint")).Length > 20);
            // The slot 2 job added earlier is still pending because no poll with a bad fingerprint
            // started it.
            JToken[] completed = Poll(out bool syncSeen);

            Assert.True((bool)completed.Single()["OperationSuccessful"], (string)completed.Single()["OperationMessage"]);
        }

        [Fact]
        public void StopResetsTheJobs()
        {
            server.Start();
            Start();

            Call("OnStop");

            // One reset is sent when polling starts and one when the service stops.
            Assert.Equal(2, server.Received("Poll/Reset").Length);
            Assert.EndsWith("Service Stopped.", Log.TrimEnd());
        }

        [Fact]
        public void CrashHandlerWritesTheExceptionLogAndSendsNoReport()
        {
            server.Start();

            // The handler is called directly with a non-terminating exception, so the test process
            // keeps running.
            Call("CurrentDomain_UnhandledException", this, new UnhandledExceptionEventArgs(new InvalidOperationException("Disk on fire"), false));

            Assert.Contains("Disk on fire", File.ReadAllText(Path.Combine(folder, "ir_intranet_docs", "BIForCloudConnectorService_Exception.txt")));
            Assert.Empty(server.Received("Exception/Report"));
        }
    }
}
