/*
 * Exercises ComLibs through INI reading and updating, log files, JSON conversion, company and
 * payroll file login over ODBC against SQLite files, IRDB connection strings, DSN listing and
 * testing, template choice and calls to web APIs. Each test builds its own instance with
 * NewComLibs and works in a fresh folder from TestSupport. Web calls go to a StandInServer on a
 * free local prefix; the tests steer its replies through the state file or company-file folder
 * they pass in and read what was posted from Received.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Newtonsoft.Json.Linq;
using StandIn;
using Xunit;
using Lib = ComLibs.ComLibs;

namespace IXLAVO.Tests
{
    public class ComLibsTests
    {
        /// <summary>
        /// ComLibs with the settings values the app and the service use.
        /// </summary>
        public static Lib NewComLibs(string applicationPath)
        {
            // Arguments are positional, so order matters. The two ODBC formats differ only in
            // DRIVER_COMPLETION, and doubled braces come out as literal braces around the driver
            // name. The IRDB pattern splits at the first '|', since \w+ cannot match it:
            // "ODBC|Driver=..." gives ConnectionType ODBC.
            return new Lib("CloudConnector", "Cloud Connector", "ODBC",
                "Driver={{{0}}};Database={1};UID={2};PWD={3};NoCreat=1;DRIVER_COMPLETION=DRIVER_PROMPT",
                "Driver={{{0}}};Database={1};UID={2};PWD={3};NoCreat=1;DRIVER_COMPLETION=DRIVER_NOPROMPT",
                "^(MYO|ABSS)", @"^(?<ConnectionType>\w+)\|(?<ConnectionString>.+)$",
                "MYOB_STD.irdbt", "ODBC.irdbt", "ODBC.irdbt", "http://127.0.0.1/", "Driver Manager]", "[28000]",
                "Cannot create <Directory>: <MESSAGE>", "Cannot download the Extract Template.", "Invalid Company File Connection Selection.",
                "No data downloaded.", "No company files found.", "Invalid country.", false, "http://127.0.0.1/", false, null,
                "CloudConnector.ini", "Cloud Connector", applicationPath);
        }

        [Fact]
        public void IniRoundTripKeepsOtherLinesAndMissingKeysAreNull()
        {
            string folder = TestSupport.NewFolder();
            Lib lib = NewComLibs(folder);
            // The file opens with a comment line, holds Sync only in [Other], and has a spaced
            // 'RuntimeMode = S' and a blank line closing [Cloud Connector], so the checks below
            // show what an update leaves alone.
            File.WriteAllText(Path.Combine(folder, "CloudConnector.ini"), "; settings\r\n[Other]\r\nSync=L\r\n[Cloud Connector]\r\nRuntimeMode = S\r\n\r\n[Last]\r\nA=1\r\n");

            // A relative name and then a full path with a lower-case section must reach the same
            // file and section: relative names resolve under applicationPath and sections match
            // without regard to case, so N replaces Y.
            lib.UpdateINIFile("CloudConnector.ini", "Cloud Connector", "Sync", "Y");
            lib.UpdateINIFile(Path.Combine(folder, "CloudConnector.ini"), "cloud connector", "Sync", "N");
            lib.UpdateINIFile("CloudConnector.ini", "Cloud Connector", "FingerPrint", "H4sI+/ab==");
            lib.UpdateINIFile("CloudConnector.ini", "New", "Key", "v");

            Assert.Equal("N", lib.ReadINIFile("CloudConnector.ini", "Cloud Connector", "sync"));
            Assert.Equal("H4sI+/ab==", lib.ReadINIFile(Path.Combine(folder, "CloudConnector.ini"), "Cloud Connector", "FingerPrint"));
            Assert.Equal("S", lib.ReadINIFile("CloudConnector.ini", "Cloud Connector", "RuntimeMode"));
            Assert.Equal("L", lib.ReadINIFile("CloudConnector.ini", "Other", "Sync"));
            Assert.Equal("1", lib.ReadINIFile("CloudConnector.ini", "Last", "A"));
            Assert.Equal("v", lib.ReadINIFile("CloudConnector.ini", "New", "Key"));
            // A missing key or a missing file reads as null, not as an empty string.
            Assert.Null(lib.ReadINIFile("CloudConnector.ini", "Cloud Connector", "APIBaseURI"));
            Assert.Null(lib.ReadINIFile("Missing.ini", "Cloud Connector", "Sync"));
            // New keys go after the last key of their section and before its blank line, untouched
            // lines keep their spacing, [Other]'s Sync is unchanged, and a section not yet present
            // is appended at the end.
            Assert.Equal(new[] { "; settings", "[Other]", "Sync=L", "[Cloud Connector]", "RuntimeMode = S", "Sync=N", "FingerPrint=H4sI+/ab==", "", "[Last]", "A=1", "[New]", "Key=v" },
                File.ReadAllLines(Path.Combine(folder, "CloudConnector.ini")));
        }

        [Fact]
        public void LogEntriesAreAppendedWithTimestampsAndNeverThrow()
        {
            // The Logs folder does not exist yet, so the first entry has to create it.
            ETL_LogDirectory log = new ETL_LogDirectory { LogDirectory = Path.Combine(TestSupport.NewFolder(), "Logs") };
            Lib lib = NewComLibs(null);

            lib.WriteApplicationLogEntry(log, "first");
            lib.AppendApplicationLogEntry(log, "Checking .");
            lib.AppendApplicationLogEntry(log, " .");
            lib.WriteExceptionLogEntry(log, "boom\r\ntrace");
            // A null log directory must not throw, and it adds nothing to the file checked below.
            lib.WriteApplicationLogEntry(null, "no folder");

            string[] lines = File.ReadAllLines(Path.Combine(log.LogDirectory, "CloudConnector.txt"));
            // Exactly three lines: a bracketed date and time with milliseconds, the written entry,
            // and both appends joined on one line with no timestamp of their own; the exception
            // entry goes to a separate file.
            Assert.Matches(@"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}\]$", lines[0]);
            Assert.Equal(new[] { "first", "Checking . ." }, new[] { lines[1], lines[2] });
            Assert.Equal(3, lines.Length);
            string exception = File.ReadAllText(Path.Combine(log.LogDirectory, "CloudConnector_Exception.txt"));
            // The exception file starts with its own timestamp line and keeps the CRLF inside the
            // entry.
            Assert.Matches(@"^\[[-0-9 :.]+\]\r?\nboom\r\ntrace", exception);
        }

        [Fact]
        public void JsonHonoursDataMemberNamesAndSkipsNulls()
        {
            // JSON names Id and Name fill the properties ID and CompanyName, and nulls for
            // CheckedOutDate or Slot are accepted; empty input gives null rather than an
            // exception.
            AccountRightLiveInfo info = Lib.JsonToObject<AccountRightLiveInfo>("{\"Id\":\"a1\",\"Name\":\"Acme\",\"CheckedOutDate\":null}");
            CompanySlotInformation slot = Lib.JsonToObject<CompanySlotInformation>("{\"Slot\":null,\"Used\":true}");

            Assert.Equal(new[] { "a1", "Acme" }, new[] { info.ID, info.CompanyName });
            Assert.True(slot.Used);
            Assert.Null(Lib.JsonToObject<DebugSettings>(""));
            // On output null properties such as CheckedOutDate are dropped, while a false bool is
            // still written.
            Assert.Equal("{\"Id\":\"a1\",\"Name\":\"Acme\",\"IsAccountingPasswordRequired\":false}", Lib.ObjectToJSON(info));
        }

        [Fact]
        public void CompanyFileLoginTellsMissingFileAndBadDriverApart()
        {
            // The file holds only an empty DataFileInformation table, which is expected to be
            // enough for a login.
            string file = TestSupport.CreateCompanyFile(Path.Combine(TestSupport.NewFolder(), "company.myo"), "CREATE TABLE DataFileInformation(CompanyName TEXT)");
            Lib lib = NewComLibs(null);
            // reason starts at UnknownError so the success case proves the call sets it to None.
            Lib.FailureReason reason = Lib.FailureReason.UnknownError;
            string message = null;

            Assert.True(lib.CanLogInMYOBFile(file, "Administrator", "", TestSupport.MYOBDriver, ref reason, ref message));
            Assert.Equal(Lib.FailureReason.None, reason);

            // A missing file and an unknown driver give different reasons, and each message names
            // what was wrong.
            Assert.False(lib.CanLogInMYOBFile(file + ".missing", "Administrator", "", TestSupport.MYOBDriver, ref reason, ref message));
            Assert.Equal(Lib.FailureReason.UnknownError, reason);
            Assert.Contains("company.myo.missing", message);

            Assert.False(lib.CanLogInMYOBFile(file, "Administrator", "", "MYONZ9999", ref reason, ref message));
            Assert.Equal(Lib.FailureReason.InvalidDriver, reason);
            Assert.Contains("MYONZ9999", message);
        }

        [Fact]
        public void CompanyNamesAreReadFromCompanyAndPayrollFiles()
        {
            string folder = TestSupport.NewFolder();
            string file = TestSupport.CreateCompanyFile(Path.Combine(folder, "company.myo"), "CREATE TABLE DataFileInformation(CompanyName TEXT)", "INSERT INTO DataFileInformation VALUES ('Clearwater Pty Ltd')");
            Directory.CreateDirectory(Path.Combine(folder, "DATA"));
            string payroll = TestSupport.CreateCompanyFile(Path.Combine(folder, "DATA", "PAYROLL.DBC"), "CREATE TABLE Company(CompanyName TEXT)", "INSERT INTO Company VALUES ('Clearwater Payroll')");
            ETL_LogDirectory log = new ETL_LogDirectory { LogDirectory = Path.Combine(folder, "Logs") };
            Lib lib = NewComLibs(null);
            Lib.FailureReason reason = Lib.FailureReason.UnknownError;
            string name = null, driver = null, message = null;

            // The returned driver is the second one in the list, and the first, MYOAU0000, shows
            // up in the log.
            Assert.True(lib.GetCompanyName(log, new List<string> { "MYOAU0000", TestSupport.MYOBDriver }, file, "AU", ref name, ref driver));
            Assert.Equal(new[] { "Clearwater Pty Ltd", TestSupport.MYOBDriver }, new[] { name, driver });
            Assert.Contains("MYOAU0000", File.ReadAllText(Path.Combine(log.LogDirectory, "CloudConnector.txt")));

            Assert.True(lib.MYOBPayrollODBCDriverInstalled());
            Assert.True(lib.CanLoginMYOBPayrollCompanyFile(log, payroll, false, ref reason, ref message));
            Assert.True(lib.GetPayrollCompanyName(log, payroll, ref name));
            Assert.Equal("Clearwater Payroll", name);
            // No PAYROLL.DBC exists at the folder root, only under DATA, so this login fails with
            // UnknownError.
            Assert.False(lib.CanLoginMYOBPayrollCompanyFile(log, Path.Combine(folder, "PAYROLL.DBC"), false, ref reason, ref message));
            Assert.Equal(Lib.FailureReason.UnknownError, reason);
        }

        [Fact]
        public void IrdbConnectionStringsAreParsedAndOpened()
        {
            string folder = TestSupport.NewFolder();
            string file = TestSupport.CreateCompanyFile(Path.Combine(folder, "company.db"), "CREATE TABLE Accounts(ID INTEGER)");
            Lib lib = NewComLibs(null);
            string type = null, message = null;

            // With an 'ODBC|' prefix the part after the first '|' is opened and the prefix comes
            // back in type.
            Assert.True(lib.TestConnection(string.Format("{0}|{1}", "ODBC", "Driver={MYOAU1001};Database=" + file), ref type, ref message));
            Assert.Equal("ODBC", type);
            Assert.Equal("SQLSERVER", lib.GetIRDBConnectionType("SQLSERVER|Data Source=db1;Initial Catalog=Sales"));

            // A database in a missing folder and an unknown driver fail with the driver's own
            // text, while a string with no prefix sets type to "" and gives the configured
            // invalid-selection message.
            Assert.False(lib.TestConnection("ODBC|Driver={MYOAU1001};Database=" + Path.Combine(folder, "missing", "company.db"), ref type, ref message));
            Assert.Contains("connect failed", message);
            Assert.False(lib.TestConnection("ODBC|Driver={NoSuchDriver};Database=" + file, ref type, ref message));
            Assert.Contains("NoSuchDriver", message);
            Assert.False(lib.TestConnection(file, ref type, ref message));
            Assert.Equal(new[] { "", "Invalid Company File Connection Selection." }, new[] { type, message });
            Assert.Equal("", lib.GetIRDBConnectionType(file));
        }

        [Fact]
        public void DsnOfTheOtherBitnessIsTestedByTheTestDSNConnectProgram()
        {
            string folder = TestSupport.NewFolder();
            string file = TestSupport.CreateCompanyFile(Path.Combine(folder, "company.db"), "CREATE TABLE Accounts(ID INTEGER)");
            string odbcIni = Path.Combine(folder, "odbc.ini");
            // Two DSNs: Company on the test driver with a real file, and Sales naming PostgreSQL.
            File.WriteAllText(odbcIni, string.Format("[Company]\nDriver={0}\nDatabase={1}\n[Sales]\nDriver=PostgreSQL\n", TestSupport.MYOBDriver, file));
            // ODBCINI is process-wide and other tests set it too, so the old value is saved and
            // put back in finally together with removal of the registered DSNs.
            string saved = Environment.GetEnvironmentVariable("ODBCINI");
            Environment.SetEnvironmentVariable("ODBCINI", odbcIni);
            TestSupport.UserDSN("Company", TestSupport.MYOBDriver);
            TestSupport.UserDSN("Sales", "PostgreSQL");
            try
            {
                Lib lib = NewComLibs(TestSupport.Bin);
                string message = null;
                // Company must be listed with its driver and reported as 32-bit exactly when this
                // process is, while Sales is left out.
                DSNInfo dsn = lib.GetODBCConnections().Find(d => d.DSNName == "Company");

                Assert.Equal(TestSupport.MYOBDriver, dsn.Driver);
                Assert.Equal(!Environment.Is64BitProcess, dsn.Is32BitDSN);
                Assert.DoesNotContain(lib.GetODBCConnections(), d => d.DSNName == "Sales");
                // Flipping Is32BitDSN claims the other bitness; the connection is still expected
                // to succeed, with the application path pointing at TestSupport.Bin.
                dsn.Is32BitDSN = Environment.Is64BitProcess;
                Assert.True(lib.TestConnection(Lib.ConnectionType.CONN_ODBC, null, dsn, null, "", "", null, ref message));
                // An unknown DSN fails with the driver manager's 'Data source name not found' text
                // in the message.
                Assert.False(lib.TestConnection(Lib.ConnectionType.CONN_ODBC, null, new DSNInfo { DSNName = "Nowhere", Driver = "NoSuchDriver", Is32BitDSN = dsn.Is32BitDSN }, null, "", "", null, ref message));
                Assert.Contains("Data source name not found", message);
            }
            finally
            {
                Environment.SetEnvironmentVariable("ODBCINI", saved);
                TestSupport.UserDSN("Company", null);
                TestSupport.UserDSN("Sales", null);
            }
        }

        [Fact]
        public void TemplateFollowsAdvancedModeAndDataSource()
        {
            Lib lib = NewComLibs(null);
            OrganisationDefinition basic = new OrganisationDefinition { AdvancedDB = false };

            // With AdvancedDB off, MYOB_STD and MYOB_PAY get their own template names and
            // MYOB_AR2012 falls back to ODBC.irdbt; with AdvancedDB on, ODBC.irdbt is expected
            // even for MYOB_STD.
            Assert.Equal("MYOB_STD.irdbt", lib.GetIRDBtemplateName(basic, new CompanyDefinition { DBType = "MYOB_STD" }));
            Assert.Equal("MYOB_PAY.irdbt", lib.GetIRDBtemplateName(basic, new CompanyDefinition { DBType = "MYOB_PAY" }));
            Assert.Equal("ODBC.irdbt", lib.GetIRDBtemplateName(basic, new CompanyDefinition { DBType = "MYOB_AR2012" }));
            Assert.Equal("ODBC.irdbt", lib.GetIRDBtemplateName(new OrganisationDefinition { AdvancedDB = true }, new CompanyDefinition { DBType = "MYOB_STD" }));
        }

        [Fact]
        public void CompanySlotsComeFromTheCloudServiceAndErrorsCarryItsMessage()
        {
            string folder = TestSupport.NewFolder();
            string state = Path.Combine(folder, "state.json");
            ETL_LogDirectory log = new ETL_LogDirectory { LogDirectory = Path.Combine(folder, "Logs") };
            Lib lib = NewComLibs(null);
            // State with one used desktop slot for Clearwater, which the server returns for the
            // slots call.
            File.WriteAllText(state, "{\"CompanySlots\":[{\"Slot\":1,\"Used\":true,\"DesktopFile\":true,\"Company\":{\"CompanyName\":\"Clearwater\",\"CompanyCode\":1}}]}");
            using (StandInServer server = new StandInServer(StandInServer.FreePrefix(), state, null, null))
            {
                server.Start();
                var slots = lib.GetCompanySlotInformation(log, "ORG1", server.Prefix + "api", "key", "sue");

                Assert.True(slots.Status);
                Assert.Equal("Clearwater", Assert.Single(slots.Value).Company.CompanyName);

                // Rewriting the state file while the server runs turns its Company/Slots reply
                // into a 401 carrying that message.
                File.WriteAllText(state, "{\"Fail\":{\"Company/Slots\":{\"StatusCode\":401,\"Message\":\"Unknown API key\"}}}");
                slots = lib.GetCompanySlotInformation(log, "ORG1", server.Prefix + "api", "bad", "sue");

                // The result is a tuple of status, message and slots: on failure the service's
                // message comes back with null slots, and it is logged too.
                Assert.Equal((false, "Unknown API key", (List<CompanySlotInformation>)null), slots);
                Assert.Contains("Unknown API key", File.ReadAllText(Path.Combine(log.LogDirectory, "CloudConnector.txt")));
            }
        }

        [Fact]
        public void AccountRightLoginFailuresHaveTheirOwnReasons()
        {
            string arl = TestSupport.NewFolder();
            // cf1 is a 2019.1 AU file with a password; cf2 is a 2012.3 NZ file with none.
            File.WriteAllText(Path.Combine(arl, "companyfiles.json"), "[{\"Id\":\"cf1\",\"Name\":\"Clearwater\",\"Country\":\"AU\",\"ProductVersion\":\"2019.1\",\"Password\":\"secret\"}," +
                "{\"Id\":\"cf2\",\"Name\":\"Old\",\"Country\":\"NZ\",\"ProductVersion\":\"2012.3\"}]");
            Lib lib = NewComLibs(null);
            string message = null;
            // reason is reset to UnknownError on each call so no result carries over; message is
            // shared and overwritten.
            Func<string, string, string, (bool, Lib.FailureReason)> login = (baseURI, id, password) =>
            {
                Lib.FailureReason reason = Lib.FailureReason.UnknownError;
                return (lib.CanLogIn(id, ref reason, ref message, baseURI, "Administrator", password), reason);
            };
            using (StandInServer server = new StandInServer(StandInServer.FreePrefix(), null, arl, null))
            {
                server.Start();
                string baseURI = server.Prefix + "AccountRight";
                DataTable files = null;

                Assert.Equal((true, Lib.FailureReason.None), login(baseURI, "cf1", "secret"));
                Assert.Equal((false, Lib.FailureReason.InvalidCredentials), login(baseURI, "cf1", "wrong"));
                // A null password for a file that has one fails with NoFailure, kept apart from
                // InvalidCredentials.
                Assert.Equal((false, Lib.FailureReason.NoFailure), login(baseURI, "cf1", null));
                Assert.Equal((false, Lib.FailureReason.InvalidCompanyFile), login(baseURI, "nope", "secret"));
                Assert.Equal((false, Lib.FailureReason.InvalidMYOBVersion), login(baseURI, "cf2", null));

                Assert.True(lib.GetCompanyFiles("AU", ref files, new ETL_LogDirectory(), ref message, baseURI, "Administrator", null));
                // Only cf1 matches country AU, and its row holds id, name and country.
                Assert.Equal(new object[] { "cf1", "Clearwater", "AU" }, Assert.Single(files.Select()).ItemArray);
            }
            // After the server is disposed, a fresh free prefix has nothing listening, which must
            // map to ConnectionError.
            Assert.Equal((false, Lib.FailureReason.ConnectionError), login(StandInServer.FreePrefix() + "AccountRight", "cf1", "secret"));
        }

        [Fact]
        public void ExceptionReportIsPostedOnlyWithSettings()
        {
            using (StandInServer server = new StandInServer(StandInServer.FreePrefix(), null, null, null))
            {
                server.Start();
                DebugSettings settings = new DebugSettings { APIKey = "k1", FromAddress = "cc@example.com", ToAddress = "support@example.com", Subject = "Crash", LogAddress = server.Prefix + "api/Exception/Report" };
                Exception exception = new InvalidOperationException("Outer failure", new IOException("Disk gone"));

                // With null settings nothing is posted, as the single report received below shows.
                Lib.SendExceptionMessage(null, TestSupport.Bin, "ORG1", "sue", "1.2.3.4", exception);
                Lib.SendExceptionMessage(settings, TestSupport.Bin, "ORG1", "sue", "1.2.3.4", exception);

                JObject report = Assert.Single(server.Received("Exception/Report"));
                // The API key travels in the X-APIKey header, and From, To and Subject come from
                // the settings.
                Assert.Equal("k1", (string)report["Headers"]["X-APIKey"]);
                Assert.Equal(new[] { "cc@example.com", "support@example.com", "Crash" }, new[] { (string)report["Body"]["From"], (string)report["Body"]["To"], (string)report["Body"]["Subject"] });
                // The body is the ExceptionEmail template filled with the outer and inner
                // messages; the client IP text is blanked in what was received so it matches the
                // template built with an empty IPAddress.
                Assert.Equal(new ExceptionEmail { OrganisationSerialKey = "ORG1", LoginID = "sue", ApplicationVersion = "1.2.3.4", IPAddress = "", ExceptionMessage = "Outer failure", InnerException = "Disk gone" }.TransformText(),
                    System.Text.RegularExpressions.Regex.Replace((string)report["Body"]["Body"], "<b>Client IP Address: </b>[^<]*", "<b>Client IP Address: </b>"));
            }
        }
    }
}
