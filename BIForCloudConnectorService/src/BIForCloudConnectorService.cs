/*
 * Runs as a Windows service that waits until the web service answers, then polls it on a timer for
 * pending extract jobs and runs each one against a company's accounting data. Settings come from
 * the application settings plus an INI file, and a FileSystemWatcher on that file keeps
 * ServiceEnabled, Fingerprint and SyncInProgress in step with it. The Fingerprint decodes into
 * SyncParameters, whose credentials CanLogIn checks and caches before any organisation, interval,
 * reset or job request. Two timers start with the period PollInterval: one refreshes the
 * organisation and interval, the other starts CheckPendingJobs on its own thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ETLLib;
using IXLAVO.Properties;
using Newtonsoft.Json;


namespace IXLAVO
{
    using ComLibs;
    /// <summary>
    /// Holds all polling state in instance members shared by the start-up thread, both timer
    /// callbacks, the poll thread and the INI watcher. Most methods build a fresh ComLibs helper
    /// through InitialiseComLibs instead of keeping one.
    /// </summary>
    public class BIForCloudConnectorService : ServiceBase
    {
        /// <summary>
        /// Fires TimerFired every PollInterval. IntervalTimerFired resets its due time and period
        /// whenever the server returns a different interval.
        /// </summary>
        private System.Threading.Timer SyncTimer;
        /// <summary>
        /// Fires IntervalTimerFired. It is created with the starting PollInterval, and nothing in
        /// this class changes its period afterwards.
        /// </summary>
        private System.Threading.Timer SyncIntervalTimer;
        /// <summary>
        /// Company slots loaded from the server for the current poll. CheckPendingJobs sets it to
        /// an empty list at the start of each run, and only jobs whose CompanyID matches a slot get
        /// extracted.
        /// </summary>
        private List<CompanySlotInformation> CompanySlots;

        /// <summary>
        /// Created by InitializeComponent and disposed in Dispose.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Builds a new ComLibs from settings, resource strings, the current
        /// Globals.CountrySubstitutions and ApplicationPath. Callers use the instance for INI reads
        /// and writes, logging and the accounting-file checks, then drop it.
        /// </summary>
        private ComLibs InitialiseComLibs()
        {
            return new ComLibs(Assembly.GetExecutingAssembly().GetName().Name // Executable Name
                              , Resources.ApplicationName  // Product Title
                              , Properties.Settings.Default.MYOBProviderModel // MYOB Provider Model
                              , Properties.Settings.Default.MYOBConnectionString // MYOB Connection String
                              , Properties.Settings.Default.MYOBConnectionStringNoPrompt // MYOB Connection String
                              , Properties.Settings.Default.MYOBODBCDriverSignature // Verfy ODBC Driver installed
                              , Properties.Settings.Default.IRDBImportConnectionString // IRDB Import Connection String
                              , Properties.Settings.Default.IRDBTemplate // IRDB Template
                              , Properties.Settings.Default.CustomSQLTemplate // ODBC Driver Custom SQL Template
                              , Properties.Settings.Default.AdvancedIRDBTemplate // Advanced IRDB Template
                              , Properties.Settings.Default.BIForMYOBParentURL // BIForMYOB Parent URL
                              , Properties.Settings.Default.MYOBInvalidODBCDriverMessage // MYOB Invalid ODBC Driver
                              , Properties.Settings.Default.MYOBInvalidLoginDriverMessage // MYOB Invalid Login Driver
                              , Resources.CannotCreateDirectoryMessage // Cannot Create Directory
                              , Resources.CannotDownloadExtractTemplateMessage // Cannot Download Extract Template
                              , Resources.InvalidCompanyFileConnection // Unable to connect to MYOB file
                              , Resources.NoCompanyFileDataDownloaded
                              , Resources.NoCompanyFilesFound
                              , Resources.InvalidCountryMessage
                              , Properties.Settings.Default.BetaVersion // Beta Version of Software
                              , Properties.Settings.Default.DevBIForMYOBParentURL // BIForMYOB Parent URL
                              , Properties.Settings.Default.DevMode // Development Mode . . .
                              , Globals.CountrySubstitutions // Countries marked 'NZ/Other' for ODBC Usage
                              , Properties.Settings.Default.SettingsINIFile
                              , Properties.Settings.Default.INISectionName
                              , ApplicationPath
            );
        }

        /// <summary>
        /// Builds the Extract that runs one job for one company, passing the organisation, the
        /// company, the log folders and the credentials cached by CanLogIn. The last argument is
        /// the API base URI: the INI key APIBaseURI, or the ARLBaseURI setting when that key is
        /// missing. CheckPendingJobs repeats the same lookup for its own connection checks.
        /// </summary>
        private Extract InitialiseExtract(string userName, string apiKey, OrganisationDefinition organisation, CompanyDefinition company, ETL_LogDirectory log)
        {
            ComLibs libs = InitialiseComLibs();
            string parentURL = libs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "APIBaseURI");

            // An empty value counts as not set, so a blank APIBaseURI entry also falls back to the
            // ARLBaseURI setting.
            if (string.IsNullOrEmpty(parentURL))
            {
                parentURL = Properties.Settings.Default.ARLBaseURI;
            }

            return new Extract(Assembly.GetExecutingAssembly().GetName().Name // Executable Name
                              , Resources.ApplicationName  // Product Title
                              , userName // IRCloud ID
                              , apiKey // IRCloud API Key
                              , organisation // Organisation Definition
                              , company // Company Definition
                              , log // Log File
                              , Properties.Settings.Default.BIForMYOBWSURL // BIForMYOB WS URL
                              , Properties.Settings.Default.UploadFileWSURL // BIForMYOB Upload URL
                              , Properties.Settings.Default.MYOBProviderModel // MYOB Provider Model
                              , Properties.Settings.Default.MYOBConnectionString // MYOB Connection String
                              , Properties.Settings.Default.MYOBConnectionStringNoPrompt // MYOB Connection String
                              , Properties.Settings.Default.MYOBODBCDriverSignature // Verfy ODBC Driver installed
                              , Properties.Settings.Default.IRDBImportConnectionString // IRDB Import Connection String
                              , Properties.Settings.Default.IRDBTemplate // IRDB Template
                              , Properties.Settings.Default.AdvancedIRDBTemplate // Advanced IRDB Template
                              , Properties.Settings.Default.BIForMYOBParentURL // BIForMYOB Parent URL
                              , Properties.Settings.Default.Force32BitLoad // Force use of 32-bit machine code
                              , Properties.Settings.Default.SQLServer_SchemaDB // SQL Schema
                              , Properties.Settings.Default.CustomSQLTemplate // ODBC Driver Custom SQL
                              , Properties.Settings.Default.CopyDB // Copy Database Before Upload
                              , Properties.Settings.Default.CompressExtract // Compress Extract
                              , Properties.Settings.Default.PasswordProtectExtract // Encrypt the Extract zip file . . .
                              , Properties.Settings.Default.MYOBInvalidODBCDriverMessage // MYOB Invalid ODBC Driver
                              , Properties.Settings.Default.MYOBInvalidLoginDriverMessage // MYOB Invalid Login Driver
                              , Resources.CannotCreateDirectoryMessage // Cannot Create Directory
                              , Resources.CannotDownloadExtractTemplateMessage // Cannot Download Extract Template
                              , Resources.InvalidCompanyFileConnection // Unable to connect to MYOB file
                              , Resources.CannotCopyFileError
                              , Resources.CannotDeleteFileMessage
                              , Resources.CannotMoveFileMessage
                              , Resources.CompanyFileNotFound
                              , Resources.CopyAccountingDB
                              , Resources.ExtractingDataMessage
                              , Resources.InvalidCompanyFile
                              , Resources.InvalidPayrollFile
                              , Resources.NoCompanyFileDataDownloaded
                              , Resources.NoCompanyFilesFound
                              , Resources.SilentCompanyExtractComplete
                              , Resources.SilentExtractComplete
                              , Resources.SilentStartingCompanyExtract
                              , Resources.UploadingExtractMessage
                              , Resources.VerifyingUploadMessage
                              , Resources.SchedulePostProcessingMessage
                              , Resources.InvalidCountryMessage
                              , Properties.Settings.Default.BetaVersion // Beta Version of Software
                              , Properties.Settings.Default.DevBIForMYOBWSURL // BIForMYOB WS URL
                              , Properties.Settings.Default.DevUploadFileWSURL // BIForMYOB Upload URL
                              , Properties.Settings.Default.DevBIForMYOBParentURL // BIForMYOB Parent URL
                              , Properties.Settings.Default.DevMode // Development Mode . . .
                              , Globals.CountrySubstitutions // Countries marked 'NZ/Other' for ODBC Usage
                              , Properties.Settings.Default.SettingsINIFile
                              , Properties.Settings.Default.INISectionName
                              , ApplicationPath
                              , Properties.Settings.Default.LowPriorityImport  // Low Priority File Import
                              , parentURL
            );
        }

        /// <summary>
        /// Only builds the component container and sets the service name. Polling begins in Start.
        /// </summary>
        public BIForCloudConnectorService()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared start path for OnStart and the interactive run. The StartPolling thread is
        /// created first but started only after CreateDirectories has set LogDirectory, because
        /// StartPolling writes to the log straight away.
        /// </summary>
        public void Start()
        {
            // Registered before anything else, so a crash on any thread from here on is reported
            // and logged.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            Thread thread = new Thread(StartPolling);

            CreateDirectories();

            // StartPolling can loop for a long time waiting for the web service, so it runs on
            // this thread and OnStart returns at once to the service host.
            thread.Start();
        }

        /// <summary>
        /// Called by the service host. The arguments are not used.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            Start();
        }

        /// <summary>
        /// Last-chance handler for exceptions that no code caught. CreateDirectories runs again so
        /// LogDirectory is set even after a very early crash. When the web service is reachable,
        /// the DebugInfo setting is decrypted with LogEnc, Base64-decoded and read as UTF-8 JSON
        /// into DebugSettings. The exception is then sent with the login and organisation values
        /// held in Globals. A local exception log entry is written whether or not the report was
        /// sent.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception ex = (Exception)args.ExceptionObject;

            CreateDirectories();

            if (CheckInternetConnectivity())
            {
                DebugSettings debugSettings = ComLibs.JsonToObject<DebugSettings>(Encoding.UTF8.GetString(Convert.FromBase64String(LogEnc.Decrypt(Properties.Settings.Default.DebugInfo, "YOUR_DEBUG_INFO_KEY"))));

                ComLibs.SendExceptionMessage(debugSettings, ApplicationPath, Globals.OrganisationSerialKey, Globals.LoginID, Globals.ApplicationVersion, ex);
            }

            // Logs the message, the stack trace and the inner exception's message and stack.
            // Without an inner exception it writes "(None)" and an empty stack.
            WriteExceptionLogEntry(string.Format("{0}\r\n{1}\r\nInner Exception:{2}\r\n{3}", ex.Message, ex.StackTrace, ex.InnerException != null ? ex.InnerException.Message : "(None)", ex.InnerException != null ? ex.InnerException.StackTrace : string.Empty));
        }

        /// <summary>
        /// Pending jobs are reset on the server only when an organisation is loaded and it has an
        /// IROrganisationID. Otherwise the service stops without writing a log entry.
        /// </summary>
        protected override void OnStop()
        {
            if (Organisation != null)
            {
                if (Organisation.IROrganisationID != null)
                {
                    ResetJobs();

                    WriteLogEntry("Service Stopped.");
                }
            }
        }

        /// <summary>
        /// Console run path. It starts the service as OnStart would, then sleeps in 100 ms steps
        /// forever so the process stays alive for the background thread and the timers. It never
        /// returns, so the process has to be ended from outside.
        /// </summary>
        internal void OnInteractiveStartStop(string[] args)
        {
            OnStart(args);

            while (true)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Runs once, on the thread that Start creates. It blocks until CheckInternetConnectivity
        /// succeeds, retrying every 5 seconds. It then clears the INI Sync flag, starts the INI
        /// watcher, loads the INI state, loads the organisation if a Fingerprint is present, picks
        /// the starting poll interval and finally creates both timers. No timer exists until this
        /// method ends, so neither TimerFired nor IntervalTimerFired can run before connectivity is
        /// confirmed.
        /// </summary>
        private void StartPolling()
        {
            // This opening line ends without a line break so that the " ." added on each retry
            // lands on the same line. The NewLine appended after the loop closes it.
            AppendLogEntry(string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}]{1}Checking network connectivity to {2} .", DateTime.Now, Environment.NewLine, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL));

            while (!CheckInternetConnectivity())
            {
                AppendLogEntry(" .");

                Thread.Sleep(5000);
            }

            AppendLogEntry(Environment.NewLine);

            WriteLogEntry(string.Format("Connected to {0} successfully", Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL));

            // Starts from the settings default. Each branch below sets it again before it is
            // logged.
            int pollPeriodMinutes = Properties.Settings.Default.PollPeriodMinutes;
            ComLibs libs = InitialiseComLibs();

            TimerCallback TimerDelegate = new TimerCallback(TimerFired);
            TimerCallback IntervalTimerDelegate = new TimerCallback(IntervalTimerFired);

            // Sync is forced to N at start-up so that a Y left in the file can't block polling.
            // CheckPollingStatus refuses to poll while the watcher reports Sync=Y.
            libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

            // Watches only the INI file in ApplicationPath, and only for last-write changes.
            // CheckPendingJobs' own Sync=Y and Sync=N writes also raise this event, and that is
            // how SyncInProgress follows a running job.
            FileSystemWatcher iniWatcher = new FileSystemWatcher(ApplicationPath, Properties.Settings.Default.SettingsINIFile);
            iniWatcher.NotifyFilter = NotifyFilters.LastWrite;
            iniWatcher.Changed += new FileSystemEventHandler(iniWatcher_Changed);
            iniWatcher.EnableRaisingEvents = true;

            // Clearing both one-shot flags here means each of TimerFired's two warnings is logged
            // at most once after start-up.
            NotificationWarning = false;
            ServiceNotificationWarning = false;

            // Called directly, with null event arguments, to load RuntimeMode, FingerPrint and
            // Sync before any timer exists. The handler never reads its arguments, so null is
            // accepted.
            iniWatcher_Changed(this, null);

            // Without a Fingerprint there are no credentials. The organisation stays null and the
            // default interval is kept until IntervalTimerFired manages to load one.
            if (!string.IsNullOrEmpty(Fingerprint))
            {
                (bool success, string message, OrganisationDefinition organisation) = GetOrganisation();

                // With an organisation loaded, the server's pending jobs are reset before the
                // first poll and the server's poll interval replaces the default.
                if (success)
                {
                    Organisation = organisation;

                    // The result is not checked here. A failed reset is logged inside ResetJobs
                    // and start-up carries on.
                    ResetJobs();

                    (bool pollSuccess, int returnPollValue) = GetPollInterval();
                    // GetPollInterval already returns the settings default on failure. This branch
                    // sets the same value explicitly.
                    if (!pollSuccess)
                    {
                        pollPeriodMinutes = Properties.Settings.Default.PollPeriodMinutes;
                    }
                    else
                    {
                        pollPeriodMinutes = returnPollValue;
                    }

                    // PollInterval still holds the settings default at this point, so this
                    // compares the server value with the default. Example: with default 15 and
                    // server 15, the log reads "Initial poll interval: 15 minutes". With server 5,
                    // PollInterval becomes 5 and "(overridden by server)" is added. The plural "s"
                    // appears only for values above 1.
                    if (pollPeriodMinutes == PollInterval)
                        WriteLogEntry(string.Format("Initial poll interval: {0} minute{1}", pollPeriodMinutes, pollPeriodMinutes > 1 ? "s" : ""));
                    else
                    {
                        PollInterval = pollPeriodMinutes;

                        WriteLogEntry(string.Format("Initial poll interval: {0} minute{1} (overridden by server)", pollPeriodMinutes, pollPeriodMinutes > 1 ? "s" : ""));
                    }
                }
                else
                {
                    // A failed load leaves Organisation null. TimerFired then only logs its
                    // warning, and IntervalTimerFired keeps retrying the load on each tick.
                    // PollInterval keeps its starting value, which is the same settings default
                    // that is logged here.
                    Organisation = null;

                    pollPeriodMinutes = Properties.Settings.Default.PollPeriodMinutes;
                    WriteLogEntry(string.Format("Initial poll interval: {0} minute{1}", pollPeriodMinutes, pollPeriodMinutes > 1 ? "s" : ""));
                }
            }
            else
            {
                // Same outcome as a failed load: no organisation, and the settings default is
                // logged while PollInterval keeps that starting value.
                Organisation = null;

                pollPeriodMinutes = Properties.Settings.Default.PollPeriodMinutes;
                WriteLogEntry(string.Format("Initial poll interval: {0} minute{1}", pollPeriodMinutes, pollPeriodMinutes > 1 ? "s" : ""));
            }

            // Both timers take their first due time and their period from PollInterval. The first
            // poll therefore comes one full interval after start-up, not at once.
            SyncIntervalTimer = new System.Threading.Timer(IntervalTimerDelegate, null, ComLibs.Millis(PollInterval), ComLibs.Millis(PollInterval));
            SyncTimer = new System.Threading.Timer(TimerDelegate, null, ComLibs.Millis(PollInterval), ComLibs.Millis(PollInterval));
        }

        /// <summary>
        /// Reloads three values each time the INI file changes, reading the file again for every
        /// key lookup. RuntimeMode S, in any case, enables the service; any other value or a
        /// missing key disables it.
        /// </summary>
        private void iniWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            ComLibs libs = InitialiseComLibs();

            // Waits 50 ms before reading, giving the write that raised the event time to finish.
            System.Threading.Thread.Sleep(50);

            if (libs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "RuntimeMode") != null
                && libs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "RuntimeMode").Equals("S", StringComparison.CurrentCultureIgnoreCase))
            {
                ServiceEnabled = true;
            }
            else
            {
                ServiceEnabled = false;
            }

            // FingerPrint replaces Fingerprint only when the key is present. Deleting the key
            // keeps the last value that was loaded.
            if (libs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "FingerPrint") != null)
            {
                Fingerprint = libs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "FingerPrint");
            }

            // Sync Y, in any case, sets SyncInProgress. Any other value, or a missing key, clears
            // it.
            if (libs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync") != null)
            {
                if (libs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync").Equals("Y", StringComparison.CurrentCultureIgnoreCase))
                {
                    SyncInProgress = true;
                }
                else
                {
                    SyncInProgress = false;
                }
            }
            else
            {
                SyncInProgress = false;
            }
        }

        /// <summary>
        /// Runs each PollInterval on the interval timer. With an organisation loaded, it refreshes
        /// the poll interval from the server. Without one, and with a Fingerprint present, it first
        /// tries to load the organisation; on failure it returns and tries again on the next tick.
        /// Unlike StartPolling, it does not reset jobs after loading the organisation.
        /// </summary>
        private void IntervalTimerFired(Object state)
        {
            TimerCallback TimerDelegate = new TimerCallback(TimerFired);
            int pollPeriodMinutes = Properties.Settings.Default.PollPeriodMinutes;

            if (Organisation != null)
            {
                (bool pollSuccess, int returnPollValue) = GetPollInterval();
                if (!pollSuccess)
                {
                    pollPeriodMinutes = Properties.Settings.Default.PollPeriodMinutes;
                }
                else
                {
                    pollPeriodMinutes = returnPollValue;
                }

                // Only a changed value moves the sync timer. Change restarts the due time from
                // now. Example: PollInterval is 15 and the server now says 5, so PollInterval
                // becomes 5 and TimerFired next runs one new interval after this tick. A failed
                // read also counts as a value, because it yields the settings default.
                if (pollPeriodMinutes != PollInterval)
                {
                    PollInterval = pollPeriodMinutes;

                    WriteLogEntry(string.Format("New poll interval: {0} minute{1}", pollPeriodMinutes, pollPeriodMinutes > 1 ? "s" : ""));

                    SyncTimer.Change(ComLibs.Millis(PollInterval), ComLibs.Millis(PollInterval));
                }
            }
            else
            {
                // With no Fingerprint yet, nothing is attempted; the INI watcher may supply one
                // before a later tick.
                if (!string.IsNullOrEmpty(Fingerprint))
                {
                    (bool success, string message, OrganisationDefinition organisation) = GetOrganisation();

                    if (!success)
                        return;

                    Organisation = organisation;

                    // IRCloudUserName holds the login ID cached by the CanLogIn call inside
                    // GetOrganisation.
                    WriteLogEntry(string.Format("Process using auth ID = {0}", IRCloudUserName));

                    (bool pollSuccess, int returnPollValue) = GetPollInterval();
                    if (!pollSuccess)
                    {
                        pollPeriodMinutes = Properties.Settings.Default.PollPeriodMinutes;
                    }
                    else
                    {
                        pollPeriodMinutes = returnPollValue;
                    }

                    if (pollPeriodMinutes != PollInterval)
                    {
                        PollInterval = pollPeriodMinutes;

                        WriteLogEntry(string.Format("New poll interval: {0} minute{1}", pollPeriodMinutes, pollPeriodMinutes > 1 ? "s" : ""));

                        SyncTimer.Change(ComLibs.Millis(PollInterval), ComLibs.Millis(PollInterval));
                    }
                }
            }
        }

        /// <summary>
        /// Runs each PollInterval on the sync timer. A poll starts only when an organisation is
        /// loaded, RuntimeMode enables the service, the INI Sync flag is not Y and no earlier poll
        /// thread is still alive; otherwise the tick does nothing. The disabled case and the
        /// no-credentials case each log a single warning until StartPolling clears their flags
        /// again.
        /// </summary>
        private void TimerFired(Object state)
        {
            ComLibs libs = InitialiseComLibs();

            if (Organisation != null)
            {
                if (ServiceEnabled)
                {
                    if (CheckPollingStatus() && (PollThread == null || !PollThread.IsAlive))
                    {
                        // Each poll runs on its own thread so this callback returns at once. No
                        // run starts while the last one's thread is still alive.
                        PollThread = new Thread(CheckPendingJobs);

                        PollThread.Start();
                    }
                }
                else
                {
                    // The flag is set before logging, so a disabled service logs this line once
                    // and then stays quiet on later ticks.
                    if (!ServiceNotificationWarning)
                    {
                        ServiceNotificationWarning = true;

                        WriteLogEntry("Service in disabled state");
                    }
                }
            }
            else
            {
                if (!NotificationWarning)
                {
                    NotificationWarning = true;

                    WriteLogEntry("No authentication details to check pending jobs");
                }
            }
        }

        /// <summary>
        /// Returns true only if the system reports an available network and a GET of
        /// Connectivity/Check on the web service completes without throwing. The response stream is
        /// closed unread, so only the success of the request matters. Any exception, including an
        /// HTTP error status, gives false.
        /// </summary>
        private bool CheckInternetConnectivity()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                using (WebClient webClient = new WebClient())
                {
                    // DevMode selects the development web service URL here, as it does for every
                    // request in this class.
                    string url = string.Format("{0}/Connectivity/Check", Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);

                    try
                    {
                        webClient.OpenRead(new Uri(url)).Close();

                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets LogDirectory to three folders under ApplicationPath and creates any that are
        /// missing. MDBDataDirectory also receives company-file copies in CheckPendingJobs. A
        /// folder that can't be created is logged and the process ends, so nothing runs without all
        /// three. Calling it again rebuilds LogDirectory and skips folders that already exist.
        /// </summary>
        public void CreateDirectories()
        {
            ComLibs libs = InitialiseComLibs();

            LogDirectory = new ETL_LogDirectory
            {
                MDBDataDirectory = Path.Combine(ApplicationPath, "ir_extract_data")
                ,
                LogDirectory = Path.Combine(ApplicationPath, "ir_intranet_docs")
                ,
                SyncDirectory = Path.Combine(ApplicationPath, "ir_sync")
                ,
                IRDBInstallDirectory = ApplicationPath
            };

            try
            {
                // Each folder has its own try block, so the log line names the folder that failed.
                if (!Directory.Exists(LogDirectory.MDBDataDirectory))
                {
                    libs.WriteApplicationLogEntry(LogDirectory, string.Format("Creating directory {0} . . .", LogDirectory.MDBDataDirectory));

                    Directory.CreateDirectory(LogDirectory.MDBDataDirectory);
                }
            }
            catch (Exception ex)
            {
                libs.WriteApplicationLogEntry(LogDirectory, string.Format("Unable to create directory '{0}'; Error: {1}", LogDirectory.MDBDataDirectory, ex.Message));

                // Environment.Exit ends the whole process, service included, with exit code -1.
                Environment.Exit(-1);
            }

            try
            {
                if (!Directory.Exists(LogDirectory.LogDirectory))
                {
                    libs.WriteApplicationLogEntry(LogDirectory, string.Format("Creating directory {0} . . .", LogDirectory.LogDirectory));

                    Directory.CreateDirectory(LogDirectory.LogDirectory);
                }
            }
            catch (Exception ex)
            {
                libs.WriteApplicationLogEntry(LogDirectory, string.Format("Unable to create directory '{0}'; Error: {1}", LogDirectory.LogDirectory, ex.Message));

                Environment.Exit(-1);
            }

            try
            {
                if (!Directory.Exists(LogDirectory.SyncDirectory))
                {
                    libs.WriteApplicationLogEntry(LogDirectory, string.Format("Creating directory {0} . . .", LogDirectory.SyncDirectory));

                    Directory.CreateDirectory(LogDirectory.SyncDirectory);
                }
            }
            catch (Exception ex)
            {
                libs.WriteApplicationLogEntry(LogDirectory, string.Format("Unable to create directory '{0}'; Error: {1}", LogDirectory.SyncDirectory, ex.Message));

                Environment.Exit(-1);
            }
        }

        public ETL_LogDirectory LogDirectory { get; set; }
        /// <summary>
        /// The DesktopConnectorPathOverride setting wins when it is non-empty; otherwise the app
        /// domain's base directory is used. The INI file, the data folders and the irdbTemplates
        /// folder all sit under this path.
        /// </summary>
        private string ApplicationPath { get { return !string.IsNullOrEmpty(IXLAVO.Properties.Settings.Default.DesktopConnectorPathOverride) ? IXLAVO.Properties.Settings.Default.DesktopConnectorPathOverride : AppDomain.CurrentDomain.BaseDirectory; } }

        /// <summary>
        /// One poll, run on PollThread. It reads tuning values from the INI file, rechecks
        /// credentials, reloads the organisation and its company slots, then asks the web service
        /// for pending jobs. Each EXTRACT job whose company has a slot is then run. A failed step
        /// before the job request ends the poll without further work. An exception after the
        /// request is caught at the bottom and logged, and it ends the rest of the job loop.
        /// </summary>
        public void CheckPendingJobs()
        {
            // Both are declared outside the job loop, so their values carry from one job into the
            // next. diagnosticInfo is passed by ref to every check and every operation-log call.
            string backupFilePath = null;
            string diagnosticInfo = null;

            // Set only through the ref parameter of the login checks. It is not reset between
            // jobs.
            ComLibs.FailureReason failure = ComLibs.FailureReason.MYOB_InvalidPasswordON;

            WSReturnETL_DesktopList wsReturn = new WSReturnETL_DesktopList();

            CompanySlots = new List<CompanySlotInformation>();

            ComLibs libs = InitialiseComLibs();

            Version exeVersion = Assembly.GetExecutingAssembly().GetName().Version;
            string exeVersionNumber = exeVersion.ToString();

            string parameterValue = null;

            // Defaults used when an INI key is missing or empty. The record-count list is handed
            // to DoExtract as a whole.
            List<int> apiMaxRecords = new List<int> { 1000, 800, 600, 400, 200, 100, 50, 25 };    // Default . . .
            int apiTimeoutSeconds = 100;                                                        // Default . . .
            int maxRetryCount = 5;                                                              // Default . . .

            parameterValue = libs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "APIMaxRecords");
            if (!string.IsNullOrEmpty(parameterValue))
            {
                // A non-empty APIMaxRecords replaces the whole default list rather than adding to
                // it. "500, 250" gives [500, 250] because Int32.TryParse accepts surrounding
                // spaces. An entry that is not a number, as the empty one in "500,,250", is
                // skipped.
                apiMaxRecords = new List<int>();

                foreach (string maxRecordsString in parameterValue.Split(','))
                {
                    if (Int32.TryParse(maxRecordsString, out int maxRecords))
                    {
                        apiMaxRecords.Add(maxRecords);
                    }
                }
            }

            parameterValue = libs.ReadINIFile(Path.Combine(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "APITimeout");
            if (!string.IsNullOrEmpty(parameterValue))
            {
                // TryParse sets the out value to 0 when it fails, so the default has to be put
                // back. Example: "abc" gives 100 seconds, not 0.
                if (!Int32.TryParse(parameterValue, out apiTimeoutSeconds))
                {
                    apiTimeoutSeconds = 100;                                                        // Default . . .
                }
            }

            parameterValue = libs.ReadINIFile(Path.Combine(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "MaxRetryCount");
            if (!string.IsNullOrEmpty(parameterValue))
            {
                // The same reset applies here: an unreadable value gives 5.
                if (!Int32.TryParse(parameterValue, out maxRetryCount))
                {
                    maxRetryCount = 5;                                                              // Default . . .
                }
            }

            // No Fingerprint, or one that can't be decoded, ends the poll before any network call.
            SyncParameters syncParameters = ReadSyncFile();

            if (syncParameters == null)
            {
                return;
            }

            // Same APIBaseURI lookup as in InitialiseExtract. It is used by the login check for
            // companies that go through the API.
            string parentURL = libs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "APIBaseURI");

            if (string.IsNullOrEmpty(parentURL))
            {
                parentURL = Properties.Settings.Default.ARLBaseURI;
            }

            // Only this call passes logRequest as true. Success also caches APIKey,
            // IRCloudUserName and OrgSerialKey, which the company-slot and pending-job requests
            // below use.
            if (!CanLogIn(syncParameters.APIKey, syncParameters.OrgSerialKey, syncParameters.LoginID, "Poll", logRequest:true))
            {
                return;
            }

            (bool orgSuccess, string orgMessage, OrganisationDefinition orgValue) = GetSAASOrganisation();

            if (!orgSuccess)
            {
                return;
            }

            // The organisation is reloaded on every poll, so server-side changes, including the
            // country substitutions, take effect on the next run.
            Organisation = orgValue;

            (bool success, string message, List<CompanySlotInformation> companySlots) = libs.GetCompanySlotInformation(LogDirectory, Organisation.OrganisationID, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, APIKey, IRCloudUserName);

            // With no company slots, no job could be matched, so the poll ends here. This method
            // logs nothing itself on this path.
            if (!success)
            {
                return;
            }

            CompanySlots = companySlots;

            try
            {
                // pollType S and dryRun=false are fixed in the query string.
                string url = string.Format("{0}/Poll/Pending?pollType=S&dryRun=false", Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);

                using (WebClient wclient = ComLibs.SetSecureWebClient(IRCloudUserName, APIKey, Organisation.OrganisationID, true))
                {
                    string response = wclient.DownloadString(url);

                    wsReturn = ComLibs.JsonToObject<WSReturnETL_DesktopList>(response);
                }

                // A reply with Status false is dropped without a log entry.
                if (wsReturn.Status)
                {
                    if (wsReturn.Value.Count > 0)
                    {
                        WriteLogEntry(string.Format("I have {0:#,0} jobs to process . . .", wsReturn.Value.Count));
                    }

                    foreach (ETL_Desktop desktopOp in wsReturn.Value)
                    {
                        // Start and completion details are written to this clone. The job as
                        // received, desktopOp, is what DoExtract gets later.
                        ETL_Desktop updateOp = desktopOp.Clone();

                        // Only EXTRACT jobs, matched in any case, are handled, and only for
                        // companies that have a slot. Other jobs are skipped with no log entry and
                        // no completion record.
                        if (desktopOp.OperationType.Equals("EXTRACT", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (CompanySlots.Exists(cs => cs.Company.CompanyID == desktopOp.CompanyID))
                            {
                                // If several slots share the CompanyID, the first one is used.
                                CompanyDefinition companyRecord = CompanySlots.First(cs => cs.Company.CompanyID == desktopOp.CompanyID).Company;

                                Extract DesktopExtract = InitialiseExtract(IRCloudUserName, APIKey, Organisation, companyRecord, LogDirectory);

                                // These events feed the e_ handlers below, which copy the value
                                // carried in sender into the status properties.
                                DesktopExtract.DisplayApplicationStatus += new EventHandler(e_DisplayApplicationStatus);
                                DesktopExtract.DisplayExtractStatus += new EventHandler(e_DisplayExtractStatus);
                                DesktopExtract.ExtractComplete += new EventHandler(e_ExtractComplete);
                                DesktopExtract.ExtractEndTime += new EventHandler(e_ExtractEndTime);
                                DesktopExtract.ExtractStatus += new EventHandler(e_ExtractStatus);
                                DesktopExtract.InExtract += new EventHandler(e_InExtract);
                                DesktopExtract.InUpload += new EventHandler(e_InUpload);
                                DesktopExtract.UploadEndTime += new EventHandler(e_UploadEndTime);
                                DesktopExtract.UploadStartTime += new EventHandler(e_UploadStartTime);

                                updateOp.DateStarted = DateTime.Now;

                                // Written before the start record. The INI watcher then sets
                                // SyncInProgress, so TimerFired won't start another poll until
                                // Sync=N is written again. Each failure branch below, and the end
                                // of the job, writes Sync=N.
                                libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "Y");

                                // Log Operation Started
                                DesktopExtract.LogDesktopOperationStart(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                // File-based companies. The first type is compared ignoring case
                                // and the second exactly as written. The file must exist. With the
                                // CopyDB setting on, the file is copied into MDBDataDirectory,
                                // overwriting any earlier copy, and the standard login check runs
                                // against that copy.
                                if (companyRecord.DBType.Equals("MYOB_STD",StringComparison.CurrentCultureIgnoreCase) || companyRecord.DBType.Equals("MYOB_PAY",StringComparison.CurrentCulture))
                                {
                                    // A missing file ends this job. It records a failed completion
                                    // on the server, writes a log line and sets Sync=N, then the
                                    // loop moves to the next job. Every failure branch below
                                    // follows the same steps.
                                    if (!File.Exists(companyRecord.AccountingPath))
                                    {
                                        updateOp.OperationSuccessful = false;
                                        updateOp.DateCompleted = DateTime.Now;
                                        updateOp.OperationMessage = string.Format("Company file '{0}' not found", companyRecord.AccountingPath);

                                        // Log Operation Completed . . . 
                                        DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                        libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                        libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                        DesktopExtract = null;

                                        continue;
                                    }

                                    // With CopyDB on, an empty AccountingPath can't reach this
                                    // point, because File.Exists is false for it and the job has
                                    // already ended.
                                    if (Properties.Settings.Default.CopyDB)
                                    {
                                        if (!string.IsNullOrEmpty(companyRecord.AccountingPath))
                                        {
                                            // The copy keeps the file name. For example,
                                            // D:\Books\Main.dat becomes Main.dat inside
                                            // MDBDataDirectory, so two companies with the same
                                            // file name share one copy path.
                                            backupFilePath = Path.Combine(LogDirectory.MDBDataDirectory, Path.GetFileName(companyRecord.AccountingPath));

                                            WriteLogEntry(string.Format("Copying '{0} to {1} . . . ", companyRecord.AccountingPath, backupFilePath));

                                            // Only access-denied and missing-folder errors become
                                            // failure records. Any other copy error reaches the
                                            // catch at the bottom and ends the poll.
                                            try
                                            {
                                                File.Copy(companyRecord.AccountingPath, backupFilePath, true);
                                            }
                                            catch (UnauthorizedAccessException)
                                            {
                                                updateOp.OperationSuccessful = false;
                                                updateOp.DateCompleted = DateTime.Now;
                                                updateOp.OperationMessage = string.Format("Company file '{0}' unable to be copied to temp directory '{1}'", companyRecord.AccountingPath, LogDirectory.MDBDataDirectory);

                                                // Log Operation Completed . . . 
                                                DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                                libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                                libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                                DesktopExtract = null;

                                                continue;
                                            }
                                            catch (DirectoryNotFoundException)
                                            {
                                                updateOp.OperationSuccessful = false;
                                                updateOp.DateCompleted = DateTime.Now;
                                                updateOp.OperationMessage = string.Format("Invalid company file path '{0}'", companyRecord.AccountingPath);

                                                // Log Operation Completed . . . 
                                                DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                                libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                                libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                                DesktopExtract = null;

                                                continue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a copy, the standard login check opens the
                                        // company file in place.
                                        backupFilePath = companyRecord.AccountingPath;
                                    }

                                    // Standard files are checked with the stored user name, or
                                    // with the DefaultMYOBAdministratorUserName setting when none
                                    // is stored. Three failure reasons map to failure records.
                                    // With any other reason, none of the branches matches and the
                                    // job goes on to the extract.
                                    if (companyRecord.DBType.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))  // SYSTEM STD
                                    {
                                        if (!libs.CanLogInMYOBFile(backupFilePath, string.IsNullOrEmpty(companyRecord.AccountingUserName) ? IXLAVO.Properties.Settings.Default.DefaultMYOBAdministratorUserName : companyRecord.AccountingUserName, companyRecord.AccountingPassword, companyRecord.AccountingType, ref failure, ref diagnosticInfo))
                                        {
                                            if (failure == ComLibs.FailureReason.MYOB_InvalidPasswordON)
                                            {
                                                updateOp.OperationSuccessful = false;
                                                updateOp.DateCompleted = DateTime.Now;
                                                // The message names the stored user, which is empty
                                                // when the default user name was used for the check.
                                                updateOp.OperationMessage = string.Format("Invalid MYOB password for user {0}", companyRecord.AccountingUserName);

                                                // Log Operation Completed . . . 
                                                DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                                libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                                libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                                DesktopExtract = null;

                                                continue;
                                            }
                                            else if (failure == ComLibs.FailureReason.MYOB_NoOLEDBProvider)
                                            {
                                                updateOp.OperationSuccessful = false;
                                                updateOp.DateCompleted = DateTime.Now;
                                                updateOp.OperationMessage = "Invalid ODBC Driver";

                                                // Log Operation Completed . . . 
                                                DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                                libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                                libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                                DesktopExtract = null;

                                                continue;
                                            }
                                            else if (failure == ComLibs.FailureReason.Unknown)
                                            {
                                                updateOp.OperationSuccessful = false;
                                                updateOp.DateCompleted = DateTime.Now;
                                                updateOp.OperationMessage = string.Format("Unknown reason: ({0})", diagnosticInfo);

                                                // Log Operation Completed . . . 
                                                DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                                libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                                libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                                DesktopExtract = null;

                                                continue;
                                            }
                                        }
                                    }
                                    else // PAYROLL
                                    {
                                        // Payroll files are checked at AccountingPath, not at the
                                        // copy. A missing VFP driver gets its own message; every
                                        // other reason falls to default, which reports
                                        // diagnosticInfo.
                                        if (!libs.CanLoginMYOBPayrollCompanyFile(LogDirectory, companyRecord.AccountingPath, false, ref failure, ref diagnosticInfo))
                                        {
                                            switch (failure)
                                            {
                                                case ComLibs.FailureReason.MYOB_NoVFPOleDBODBCInstalled:
                                                    updateOp.OperationSuccessful = false;
                                                    updateOp.DateCompleted = DateTime.Now;
                                                    updateOp.OperationMessage = "No VFP ODBC Driver installed";

                                                    // Log Operation Completed . . . 
                                                    DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                                    libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                                    libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                                    DesktopExtract = null;

                                                    continue;

                                                default:
                                                    updateOp.OperationSuccessful = false;
                                                    updateOp.DateCompleted = DateTime.Now;
                                                    updateOp.OperationMessage = string.Format("Unknown reason: ({0})", diagnosticInfo);

                                                    // Log Operation Completed . . . 
                                                    DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                                    libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                                    libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                                    DesktopExtract = null;

                                                    continue;
                                            }
                                        }
                                    }
                                }
                                else if (companyRecord.DBType.Equals("MYOB_AR2012",StringComparison.CurrentCultureIgnoreCase) && companyRecord.AR2012Mode.Equals("L",StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // Log to MYOB
                                    if (!libs.CanLogIn(companyRecord.AccountingPath, ref failure, ref diagnosticInfo, parentURL, string.IsNullOrEmpty(companyRecord.AccountingUserName) ? "Administrator" : companyRecord.AccountingUserName, companyRecord.AccountingPassword))
                                    {
                                        // The company reached through the API (AR2012 in mode L)
                                        // is checked at parentURL, using "Administrator" when no
                                        // user is stored. AccountingPath is what the UID message
                                        // reports. The final else catches every other reason, so a
                                        // failed check here always ends the job.
                                        if (failure == ComLibs.FailureReason.MYOB_InvalidPasswordON)
                                        {
                                            updateOp.OperationSuccessful = false;
                                            updateOp.DateCompleted = DateTime.Now;
                                            updateOp.OperationMessage = string.Format("Invalid MYOB password for user {0}", companyRecord.AccountingUserName);

                                            // Log Operation Completed . . . 
                                            DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                            libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                            libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                            DesktopExtract = null;

                                            continue;
                                        }
                                        else if (failure == ComLibs.FailureReason.MYOB_ARLNotLoaded)
                                        {
                                            updateOp.OperationSuccessful = false;
                                            updateOp.DateCompleted = DateTime.Now;
                                            updateOp.OperationMessage = "Invalid MYOB version installed ARL company file";

                                            // Log Operation Completed . . . 
                                            DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                            libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                            libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                            DesktopExtract = null;

                                            continue;
                                        }
                                        else if (failure == ComLibs.FailureReason.MYOB_UIDNotFound)
                                        {
                                            updateOp.OperationSuccessful = false;
                                            updateOp.DateCompleted = DateTime.Now;
                                            updateOp.OperationMessage = string.Format("Company file not found (UID {0} not found)", companyRecord.AccountingPath);

                                            // Log Operation Completed . . . 
                                            DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                            libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                            libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                            DesktopExtract = null;

                                            continue;
                                        }
                                        else if (failure == ComLibs.FailureReason.MYOB_ARLNotFound)
                                        {
                                            updateOp.OperationSuccessful = false;
                                            updateOp.DateCompleted = DateTime.Now;
                                            updateOp.OperationMessage = string.Format("AccountRight Live API Service ({0}) not available / not accepting connections", parentURL);

                                            // Log Operation Completed . . . 
                                            DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                            libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                            libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                            DesktopExtract = null;

                                            continue;
                                        }
                                        else
                                        {
                                            updateOp.OperationSuccessful = false;
                                            updateOp.DateCompleted = DateTime.Now;
                                            updateOp.OperationMessage = string.Format("Unknown reason: ({0})", diagnosticInfo);

                                            // Log Operation Completed . . . 
                                            DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                            libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                            libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                            DesktopExtract = null;

                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    string accountingFileType = null;

                                    // Every other DB type, including AR2012 in a mode other than
                                    // L, is checked with TestConnection. On failure, its
                                    // diagnosticInfo becomes the job's message.
                                    if (!libs.TestConnection(companyRecord.AccountingPath, ref accountingFileType, ref diagnosticInfo))
                                    {
                                        updateOp.OperationSuccessful = false;
                                        updateOp.DateCompleted = DateTime.Now;
                                        updateOp.OperationMessage = diagnosticInfo;

                                        // Log Operation Completed . . . 
                                        DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                        libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                        libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                        DesktopExtract = null;

                                        continue;
                                    }
                                }

                                // Select IRDB Export Template . . . 
                                companyRecord.AccountingIRDBExportTemplate = Path.Combine(ApplicationPath, "irdbTemplates", libs.GetIRDBtemplateName(Organisation, companyRecord));

                                // Just before this, the export template chosen by
                                // GetIRDBtemplateName is stored on companyRecord as a path under
                                // ApplicationPath\irdbTemplates. startTime is taken once here and
                                // passed to DoExtract.
                                DateTime startTime = DateTime.Now;

                                try
                                {
                                    // CompanyID goes through Convert.ToInt32, so a non-numeric ID
                                    // throws and is recorded by the catch below. The country is
                                    // passed with " NOPROMPT" appended: "AU" becomes "AU
                                    // NOPROMPT".
                                    DesktopExtract.DoExtract(Convert.ToInt32(companyRecord.CompanyID), startTime, ref diagnosticInfo, true, string.Format("{0} NOPROMPT", companyRecord.CompanyCountry), true, desktopOp, true, apiMaxRecords, apiTimeoutSeconds, maxRetryCount);
                                }
                                catch (Exception ex)
                                {
                                    // A thrown extract is recorded as a failure. Unlike the check
                                    // failures, this path does not continue, so the Sync=N write
                                    // after it still runs.
                                    updateOp.OperationSuccessful = false;
                                    updateOp.DateCompleted = DateTime.Now;
                                    updateOp.OperationMessage = string.Format("Unknown reason: ({0})", ex.Message);

                                    // Log Operation Completed . . . 
                                    DesktopExtract.LogDesktopOperationComplete(ref updateOp, Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref diagnosticInfo);

                                    libs.WriteApplicationLogEntry(LogDirectory, updateOp.OperationMessage);
                                }

                                // Runs whether DoExtract returned normally or threw.
                                libs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Settings.Default.INISectionName, "Sync", "N");

                                DesktopExtract = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches anything from the pending-job request onward, including an uncaught
                // error in one job, so any jobs still left in this poll are not run.
                libs.WriteApplicationLogEntry(LogDirectory, ex.Message);
            }
        }

        void e_DisplayExtractStatus(object sender, EventArgs e)
        {
            // NOT IMPLEMENTED . . . 
        }

        void e_DisplayApplicationStatus(object sender, EventArgs e)
        {
            // NOT IMPLEMENTED . . . 
        }

        /// <summary>
        /// The Extract passes the new value as sender, not in the EventArgs. A null sender clears
        /// the time, and a sender that isn't a date makes Convert.ToDateTime throw.
        /// </summary>
        void e_UploadStartTime(object sender, EventArgs e)
        {
            if (sender != null)
                UploadStartTime = Convert.ToDateTime(sender);
            else
                UploadStartTime = null;
        }

        void e_UploadEndTime(object sender, EventArgs e)
        {
            if (sender != null)
                UploadEndTime = Convert.ToDateTime(sender);
            else
                UploadEndTime = null;
        }

        void e_InUpload(object sender, EventArgs e)
        {
            if (sender != null)
                InUpload = Convert.ToBoolean(sender);
            else
                InUpload = false;
        }

        /// <summary>
        /// Same pattern for the boolean flags: the value arrives in sender, and a null sender means
        /// false.
        /// </summary>
        void e_InExtract(object sender, EventArgs e)
        {
            if (sender != null)
                InExtract = Convert.ToBoolean(sender);
            else
                InExtract = false;
        }

        void e_ExtractStatus(object sender, EventArgs e)
        {
            if (sender != null)
                ExtractStatus = Convert.ToBoolean(sender);
            else
                ExtractStatus = false;
        }

        void e_ExtractEndTime(object sender, EventArgs e)
        {
            if (sender != null)
                ExtractEndTime = Convert.ToDateTime(sender);
            else
                ExtractEndTime = null;
        }

        void e_ExtractComplete(object sender, EventArgs e)
        {
            if (sender != null)
                ExtractComplete = Convert.ToBoolean(sender);
            else
                ExtractComplete = false;
        }

        /// <summary>
        /// Extract progress as last reported through the events. Each job overwrites the previous
        /// job's values.
        /// </summary>
        private DateTime? ExtractEndTime { get; set; }
        private DateTime? UploadStartTime { get; set; }
        private DateTime? UploadEndTime { get; set; }
        private bool InExtract { get; set; }
        private bool InUpload { get; set; }
        private bool ExtractComplete { get; set; }
        private bool ExtractStatus { get; set; }

        /// <summary>
        /// One-shot flags that stop TimerFired from logging the same warning on every tick.
        /// StartPolling clears them.
        /// </summary>
        private bool NotificationWarning { get; set; }
        private bool ServiceNotificationWarning { get; set; }
        /// <summary>
        /// ServiceEnabled and SyncInProgress are written by the INI watcher and read by TimerFired.
        /// </summary>
        private bool ServiceEnabled { get; set; }
        private bool SyncInProgress { get; set; }
        /// <summary>
        /// Thread of the current or last poll. TimerFired checks IsAlive so that two polls never
        /// run together.
        /// </summary>
        private Thread PollThread { get; set; }

        /// <summary>
        /// Returns false while the INI Sync flag is Y, and true otherwise. IfInPollTime is never
        /// changed here, so it is always true.
        /// </summary>
        private bool CheckPollingStatus()
        {
            bool IfInPollTime = true;

            if (SyncInProgress)
            {
                return false;
            }

            return IfInPollTime;
        }

        /// <summary>
        /// Writes one entry into LogDirectory through a new ComLibs. LogDirectory must already be
        /// set by CreateDirectories.
        /// </summary>
        public void WriteLogEntry(string message)
        {
            ComLibs libs = InitialiseComLibs();

            libs.WriteApplicationLogEntry(LogDirectory, message);
        }

        /// <summary>
        /// Goes through AppendApplicationLogEntry. StartPolling uses it to build one line out of
        /// several calls.
        /// </summary>
        public void AppendLogEntry(string message)
        {
            ComLibs libs = InitialiseComLibs();

            libs.AppendApplicationLogEntry(LogDirectory, message);
        }

        /// <summary>
        /// Used by the unhandled-exception handler for the full crash text.
        /// </summary>
        public void WriteExceptionLogEntry(string message)
        {
            ComLibs libs = InitialiseComLibs();

            libs.WriteExceptionLogEntry(LogDirectory, message);
        }

        /// <summary>
        /// Asks the server to reset this organisation's pending jobs with an empty POST to
        /// Poll/Reset, using the sync file's credentials. It returns false without any request when
        /// there is no sync file or the access check fails. It also returns false, after logging,
        /// when the request fails.
        /// </summary>
        public bool ResetJobs()
        {
            SyncParameters syncParameters = ReadSyncFile();

            if (syncParameters == null)
            {
                return false;
            }

            // The URL is built before the access check, but nothing is sent to it unless the check
            // passes.
            string url = string.Format("{0}/Poll/Reset", Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);

            if (!CanLogIn(syncParameters.APIKey, syncParameters.OrgSerialKey, syncParameters.LoginID, "Poll", logRequest:false))
            {
                return false;
            }

            try
            {
                // Uses the sync file's values directly. After a successful CanLogIn these equal
                // the cached credentials.
                using (WebClient wclient = ComLibs.SetSecureWebClient(syncParameters.LoginID, syncParameters.APIKey, syncParameters.OrgSerialKey, false))
                {
                    wclient.UploadString(url, "POST", string.Empty);

                    return true;
                }
            }
            catch (WebException ex)
            {
                // An error reply carries an APIError body, and its message is logged in place of
                // the WebException text.
                if (ex.Response != null)
                {
                    APIError error = ComLibs.GetError(ex.Response);

                    WriteLogEntry(error.Message);
                }
                else
                {
                    WriteLogEntry(ex.Message);
                }

                return false;
            }
            catch (Exception ex)
            {
                WriteLogEntry(ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Reads the poll interval from Account/Poll/Interval, whose reply body is a JSON integer
        /// such as 10. Every failure returns false together with the PollPeriodMinutes default, so
        /// callers always get a usable number.
        /// </summary>
        public (bool success, int pollInterval) GetPollInterval()
        {
            SyncParameters syncParameters = ReadSyncFile();

            // A missing sync file and a refused access check both return the default. Nothing is
            // logged here for a missing sync file.
            if (syncParameters == null || !CanLogIn(syncParameters.APIKey, syncParameters.OrgSerialKey, syncParameters.LoginID, "Poll", logRequest:false))
            {
                return (false, Properties.Settings.Default.PollPeriodMinutes);
            }

            string url = string.Format("{0}/Account/Poll/Interval", Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);

            try
            {
                using (WebClient wclient = ComLibs.SetSecureWebClient(syncParameters.LoginID, syncParameters.APIKey, syncParameters.OrgSerialKey, false))
                {
                    string response = wclient.DownloadString(url);

                    // A body that is not a JSON integer throws here and is caught below, giving
                    // the default.
                    return (true, JsonConvert.DeserializeObject<int>(response));
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    APIError error = ComLibs.GetError(ex.Response);

                    WriteLogEntry("An error has occurred while downloading organisation details using URL " + url + "; Error: " + error.Message);
                }
                else
                {
                    WriteLogEntry("An error has occurred while downloading organisation details using URL " + url + "; Error: " + ex.Message);
                }

                return (false, Properties.Settings.Default.PollPeriodMinutes);
            }
            catch (Exception ex)
            {
                WriteLogEntry(ex.Message);

                return (false, Properties.Settings.Default.PollPeriodMinutes);
            }
        }

        /// <summary>
        /// Checks access with the sync file's credentials, then loads the organisation. The message
        /// is null on success and holds the reason on failure.
        /// </summary>
        public (bool success, string message, OrganisationDefinition organisation) GetOrganisation()
        {
            SyncParameters syncParameters = ReadSyncFile();

            if (syncParameters == null)
            {
                return (false, "Sync file is NULL", null);
            }

            if (!CanLogIn(syncParameters.APIKey, syncParameters.OrgSerialKey, syncParameters.LoginID, "Poll", logRequest:false))
            {
                return (false, "Unable to login", null);
            }

            (bool success, string message, OrganisationDefinition organisation) = GetSAASOrganisation();

            if (!success)
            {
                return (false, message, null);
            }

            // Copied to Globals only after full success. The unhandled-exception report reads them
            // from there.
            Globals.LoginID = syncParameters.LoginID;
            Globals.OrganisationSerialKey = syncParameters.OrgSerialKey;

            return (true, null, organisation);
        }

        /// <summary>
        /// Loads the organisation from Organisation/Get. It needs a sync file that decodes, since
        /// syncParameters is used without a null check; both callers check this first. Only
        /// WebException is caught, so any other error goes to the caller.
        /// </summary>
        private (bool success, string message, OrganisationDefinition organisation) GetSAASOrganisation()
        {
            string url = null;
            SyncParameters syncParameters = ReadSyncFile();

            ComLibs libs = InitialiseComLibs();

            try
            {

                using (WebClient wclient = ComLibs.SetSecureWebClient(syncParameters.LoginID, syncParameters.APIKey, syncParameters.OrgSerialKey, false))
                {
                    url = string.Format("{0}/Organisation/Get", Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);

                    // With the BetaVersion setting on, the URL and the raw response are written to
                    // the log.
                    if (Properties.Settings.Default.BetaVersion)
                    {
                        libs.WriteApplicationLogEntry(LogDirectory, string.Format("Downloading organisation information using URL {0}", url));
                    }

                    string response = wclient.DownloadString(url);

                    if (Properties.Settings.Default.BetaVersion)
                    {
                        libs.WriteApplicationLogEntry(LogDirectory, string.Format("Organisation information downloaded: {0}", response));
                    }

                    WSReturnOrganisationDefinition wsReturn = ComLibs.JsonToObject<WSReturnOrganisationDefinition>(response);

                    if (wsReturn.Status)
                    {
                        // ODBCCountyCode starts as the organisation's country code. Each
                        // CountrySubstitution whose CountryRegex matches anywhere in that code
                        // replaces it with its trimmed ReplacementCountry. The loop doesn't stop
                        // at a match, so the last match wins. Example: for code "FJ", patterns
                        // "^FJ$" then "^F" both match, and the second pattern's replacement is
                        // kept.
                        wsReturn.Value.ODBCCountyCode = wsReturn.Value.OrganisationCountryCode;

                        // Rebuilt from the CountrySubstitution setting on each load.
                        // InitialiseComLibs passes it to every ComLibs built afterwards.
                        Globals.CountrySubstitutions = ComLibs.JsonToObject<CountrySubstitutions>(IXLAVO.Properties.Settings.Default.CountrySubstitution);

                        foreach (CountrySubstitution cs in Globals.CountrySubstitutions.Substitutions)
                        {
                            if (Regex.IsMatch(wsReturn.Value.OrganisationCountryCode, cs.CountryRegex))
                            {
                                wsReturn.Value.ODBCCountyCode = cs.ReplacementCountry.Trim();
                            }
                        }
                    }
                    else
                    {
                        // The server's message is returned as the failure text, and
                        // GetOrganisation passes it on.
                        return (false, wsReturn.Message, null);
                    }

                    return (true, null, wsReturn.Value);
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    APIError error = ComLibs.GetError(ex.Response);

                    libs.WriteApplicationLogEntry(LogDirectory, "An error has occurred while downloading organisation details using URL " + url + "; Error: " + error.Message);
                    // Both WebException cases log the URL and return the message as the failure
                    // text.
                    return (false, error.Message, null);
                }
                else
                {
                    libs.WriteApplicationLogEntry(LogDirectory, "An error has occurred while downloading organisation details using URL " + url + "; Error: " + ex.Message);
                    return (false, ex.Message, null);
                }
            }
        }

        private SyncParameters ReadSyncFile()
        {
            // Returns null when no fingerprint has been loaded, or when it can't be read.
            if (string.IsNullOrEmpty(Fingerprint))
            {
                return null;
            }

            try
            {
                return InflateSyncToken(Fingerprint);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reverses the Fingerprint encoding: Base64 text to bytes, GZip decompression, UTF-8 text
        /// (a byte-order mark, if present, picks the encoding), then JSON into SyncParameters. Bad
        /// Base64, data that isn't GZip, or bad JSON throws, and ReadSyncFile turns that into null.
        /// </summary>
        private SyncParameters InflateSyncToken(string fingerprint)
        {
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(fingerprint)))
            {
                using (GZipStream gzip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    using (StreamReader sr = new StreamReader(gzip, Encoding.UTF8, true))
                    {
                        return ComLibs.JsonToObject<SyncParameters>(sr.ReadToEnd());
                    }
                }
            }
        }

        /// <summary>
        /// Asks Account/Access whether these credentials may be used; the reply body is a JSON
        /// boolean. On true, it caches the key, login and serial key in APIKey, IRCloudUserName and
        /// OrgSerialKey, which CheckPendingJobs uses for its requests and its Extract objects. On
        /// false or on an error, which is logged with the URL, the cached values stay as they were.
        /// </summary>
        private bool CanLogIn(string apiKey, string orgSerialKey, string loginID, string loginType, bool logRequest)
        {
            ComLibs libs = InitialiseComLibs();

            // An empty login type is sent as "Unknown". Every caller in this class passes "Poll".
            if (string.IsNullOrEmpty(loginType))
            {
                loginType = "Unknown";
            }

            string url = string.Format("{0}/Account/Access?type={1}", Properties.Settings.Default.DevMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, loginType);

            try
            {
                using (WebClient wclient = ComLibs.SetSecureWebClient(loginID, apiKey, orgSerialKey, logRequest))
                {
                    string response = wclient.DownloadString(url);

                    // The body must be JSON true or false. Anything else throws and is logged by
                    // the general catch.
                    bool returnValue = JsonConvert.DeserializeObject<bool>(response);

                    if (returnValue)
                    {
                        APIKey = apiKey;
                        IRCloudUserName = loginID;
                        OrgSerialKey = orgSerialKey;
                    }

                    return returnValue;
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    APIError error = ComLibs.GetError(ex.Response);

                    libs.WriteApplicationLogEntry(LogDirectory, "An error has occurred while verifying access using URL " + url + "; Error: " + error.Message);
                }
                else
                {
                    libs.WriteApplicationLogEntry(LogDirectory, "An error has occurred while verifying access using URL " + url + "; Error: " + ex.Message);
                }

                return false;
            }
            catch (Exception ex)
            {
                libs.WriteApplicationLogEntry(LogDirectory, "An error has occurred while verifying access using URL " + url + "; Error: " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Disposes the component container, then lets ServiceBase release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container and sets the name this service runs under.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ServiceName = "Service1";
        }

        /// <summary>
        /// Credentials cached by the last successful CanLogIn. Fingerprint holds the raw INI
        /// FingerPrint value.
        /// </summary>
        private string IRCloudUserName { get; set; }
        private string Fingerprint { get; set; }
        private string APIKey { get; set; }
        private string OrgSerialKey { get; set; }

        /// <summary>
        /// Null until GetOrganisation or CheckPendingJobs succeeds. StartPolling sets it back to
        /// null when loading fails.
        /// </summary>
        private OrganisationDefinition Organisation = null;

        /// <summary>
        /// Starts at the PollPeriodMinutes setting and changes only when the server returns a
        /// different value. It sets both timers' starting values and the sync timer's later period.
        /// </summary>
        private int PollInterval = Properties.Settings.Default.PollPeriodMinutes;
    }
}
