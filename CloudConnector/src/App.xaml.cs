/*
 * Runs a background sync client. At startup it uses a named mutex to allow one instance, reads the
 * command-line switches and checks that the settings INI file exists. It then either shows the
 * main window, runs one sync and exits with its result, or, in silent mode with stored
 * credentials, starts polling on timers. A FileSystemWatcher on the INI file keeps loginPollMode
 * and inSync in step with the file, and the poll timer reads both flags before handing the
 * pending-jobs check to MainWindow on a worker thread. A second timer re-reads the poll interval
 * every minute, and unhandled exceptions are logged and reported before the process exits.
 */
#region

using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Hardcodet.Wpf.TaskbarNotification;
using Microsoft.Win32;

#endregion

namespace IXLAVO {
    using ComLibs;
    public partial class App {
        /// <summary>
        /// Kept in a static field for the life of the process so the named mutex stays owned, and a
        /// second launch finds it already created.
        /// </summary>
        private static Mutex       instanceMutex;
        private TaskbarIcon        tb;
        /// <summary>
        /// Fires every PollInterval minutes, and each tick may start a pending-jobs check.
        /// </summary>
        private DispatcherTimer    Timer;
        /// <summary>
        /// Fires once a minute to refresh PollInterval and retime Timer when the value changes.
        /// </summary>
        private DispatcherTimer    IntervalTimer;
        private MainWindow         window;
        /// <summary>
        /// Set by iniWatcher_Changed when RuntimeMode is "L", and Timer_Tick polls only while it is
        /// true.
        /// </summary>
        private bool               loginPollMode                         = false;
        /// <summary>
        /// Set by iniWatcher_Changed from the INI Sync key, and while it is true Timer_Tick starts
        /// no job check.
        /// </summary>
        private bool               inSync                                = false;
        /// <summary>
        /// Limits the "polling disabled" log line to one per INI change, because iniWatcher_Changed
        /// clears it.
        /// </summary>
        private bool               warnMessage                           = false;
        /// <summary>
        /// The current poll period in minutes, starting from the setting and replaced whenever the
        /// server supplies a different value.
        /// </summary>
        private int                PollInterval                          = IXLAVO.Properties.Settings.Default.PollPeriodMinutes;
        /// <summary>
        /// Replaced by StartPolling, and the exception handler resets jobs only when this holds an
        /// IROrganisationID.
        /// </summary>
        private OrganisationDefinition Organisation                      = new OrganisationDefinition();

        private string ApplicationPath {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        protected override void OnStartup(StartupEventArgs e) {
            base.OnStartup(e);
        }

        /// <summary>
        /// Builds a fresh ComLibs helper on each call from settings, resources and the current
        /// Globals values, so it picks up DevServerMode and CountrySubstitutions as they stand at
        /// that moment.
        /// </summary>
        private ComLibs InitialiseComLibs() {
            return new ComLibs(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name,
                               IXLAVO.Properties.Resources.ApplicationName,
                               IXLAVO.Properties.Settings.Default.MYOBProviderModel,
                               IXLAVO.Properties.Settings.Default.MYOBConnectionString,
                               IXLAVO.Properties.Settings.Default.MYOBConnectionStringNoPrompt,
                               IXLAVO.Properties.Settings.Default.MYOBODBCDriverSignature,
                               IXLAVO.Properties.Settings.Default.IRDBImportConnectionString,
                               IXLAVO.Properties.Settings.Default.IRDBTemplate,
                               IXLAVO.Properties.Settings.Default.CustomSQLTemplate,
                               IXLAVO.Properties.Settings.Default.AdvancedIRDBTemplate,
                               IXLAVO.Properties.Settings.Default.BIForMYOBParentURL,
                               IXLAVO.Properties.Settings.Default.MYOBInvalidODBCDriverMessage,
                               IXLAVO.Properties.Settings.Default.MYOBInvalidLoginDriverMessage,
                               IXLAVO.Properties.Resources.CannotCreateDirectoryMessage,
                               IXLAVO.Properties.Resources.CannotDownloadExtractTemplateMessage,
                               IXLAVO.Properties.Resources.InvalidCompanyFileConnection,
                               IXLAVO.Properties.Resources.NoCompanyFileDataDownloaded,
                               IXLAVO.Properties.Resources.NoCompanyFilesFound,
                               IXLAVO.Properties.Resources.InvalidCountryMessage,
                               IXLAVO.Properties.Settings.Default.BetaVersion,
                               IXLAVO.Properties.Settings.Default.DevBIForMYOBParentURL,
                               Globals.DevServerMode,
                               Globals.CountrySubstitutions,
                               IXLAVO.Properties.Settings.Default.SettingsINIFile,
                               IXLAVO.Properties.Resources.ApplicationName
                );
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        private void Application_Startup(object sender, StartupEventArgs e) {
            bool Logout                                        = false;
            bool DoSync                                        = false;
            bool Silent                                        = false;
            bool NoExistingInstance                            = false;
            window                                             = new MainWindow(false);
            Version Version                                    = Assembly.GetExecutingAssembly().GetName().Version;
            AppDomain CurrentDomain                            = AppDomain.CurrentDomain;
            ComLibs ComLibs                                    = null;
            // Watches only the settings INI file in the application folder, and it raises no
            // events until EnableRaisingEvents is set further down.
            FileSystemWatcher iniWatcher                       = new FileSystemWatcher(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile);

            // Only last-write changes trigger iniWatcher_Changed, so each rewrite of the INI file
            // recomputes the polling flags.
            iniWatcher.NotifyFilter                            = NotifyFilters.LastWrite;
            iniWatcher.Changed                                 += iniWatcher_Changed;
            // DevServerMode starts false, and only the /dev or -dev switch below turns it on.
            Globals.DevServerMode                              = false;
            // This has to be set before InitialiseComLibs runs, because every ComLibs instance
            // receives Globals.CountrySubstitutions.
            Globals.CountrySubstitutions                       = ComLibs.JsonToObject<CountrySubstitutions>(IXLAVO.Properties.Settings.Default.CountrySubstitution);
            // Hooked before the rest of startup so that later failures reach
            // currentDomain_UnhandledException.
            CurrentDomain.UnhandledException                   += currentDomain_UnhandledException;
            window.CreateDirectories();

            try {
                // Requests initial ownership of the name in the local session. NoExistingInstance
                // comes back false when another process already holds it, and this process then
                // exits with -1.
                instanceMutex                                  = new Mutex(true, "Local\\612A1A47-8937-43AC-8B45-EBBD275998C4", out NoExistingInstance);
                if (!NoExistingInstance) {
                    MessageBox.Show("Another instance of this application is already running.\n\nApplication will now exit.", IXLAVO.Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    Environment.Exit(-1);
                }
            }
            catch (Exception ex) {
                // A failure while creating the mutex is also fatal, and the exception message is
                // logged before the exit.
                MessageBox.Show("An error has occurred while verifying if another instance of this application is running.\n\nApplication will now exit.", IXLAVO.Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                window.WriteLogEntry(String.Format("An error has occurred while verifying if another instance of this application is running.\n\nException: {0}", ex.Message));
                Environment.Exit(-1);
            }

            if (IXLAVO.Properties.Settings.Default.IgnoreCertificateErrors==true) {
                ServicePointManager.ServerCertificateValidationCallback = (sender_, cert, chain, errors) => {return errors == SslPolicyErrors.None;};
            }

            // Each argument is matched as /name or -name ignoring case, so "-SYNC" and "/sync"
            // count the same. Unknown arguments are ignored and switches may be combined.
            foreach (String arg in e.Args) {
                if (arg.Equals("/sync", StringComparison.CurrentCultureIgnoreCase) || arg.Equals("-sync", StringComparison.CurrentCultureIgnoreCase)) {
                    DoSync                                     = true;
                }

                if (arg.Equals("/silent", StringComparison.CurrentCultureIgnoreCase) || arg.Equals("-silent", StringComparison.CurrentCultureIgnoreCase)) {
                    Silent                                     = true;
                }

                if (arg.Equals("/dev", StringComparison.CurrentCultureIgnoreCase) || arg.Equals("-dev", StringComparison.CurrentCultureIgnoreCase)) {
                    Globals.DevServerMode                      = true;
                }

                if (arg.Equals("/logout", StringComparison.CurrentCultureIgnoreCase) || arg.Equals("-logout", StringComparison.CurrentCultureIgnoreCase)) {
                    Logout                                     = true;
                }
            }

            // From here on, every write to the INI file runs iniWatcher_Changed on a thread-pool
            // thread.
            iniWatcher.EnableRaisingEvents = true;

            // Built after the switches are parsed so the helper receives the server mode chosen by
            // /dev.
            ComLibs = InitialiseComLibs();

            if (Silent) {
                tb             = (TaskbarIcon) FindResource("TrayIcon");
                tb.ToolTipText = String.Format("{0} - {1}", IXLAVO.Properties.Resources.ApplicationName, String.Format("Version: {0} {1}", Version.ToString(), (IXLAVO.Properties.Settings.Default.BetaVersion ? " (Beta)" : String.Empty)));
            }

            // Without the INI file the runtime mode cannot be read, so the app shows the expected
            // path and exits with -1.
            if (!File.Exists(Path.Combine(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile))) {
                MessageBox.Show(string.Format(IXLAVO.Properties.Resources.INIFileMissing, Path.Combine(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile)), IXLAVO.Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(-1);
            }

            // When RuntimeMode is "S" or "L", the Sync key is rewritten to "N". Because the
            // watcher is already enabled, this write can itself trigger iniWatcher_Changed.
            if (ComLibs.ReadINIFile(Path.Combine(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile), IXLAVO.Properties.Resources.ApplicationName, "RuntimeMode").Equals("S", StringComparison.CurrentCultureIgnoreCase)||ComLibs.ReadINIFile(Path.Combine(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile), IXLAVO.Properties.Resources.ApplicationName, "RuntimeMode").Equals("L", StringComparison.CurrentCultureIgnoreCase)) {
                ComLibs.UpdateINIFile(Path.Combine(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile), IXLAVO.Properties.Resources.ApplicationName, "Sync", "N");
            }

            // With /sync or /silent the stored credentials are tested first, and a rejected login
            // exits with -1. When no auth file exists, startup carries on.
            if (Silent || DoSync) {
                if (window.AuthFileExists()) {
                    if (!window.CanLogIn()) {
                        MessageBox.Show(IXLAVO.Properties.Resources.InvalidCredentials, IXLAVO.Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
                        Environment.Exit(-1);
                    }
                }
            }

            // With neither switch the app runs interactively in the main window.
            if (DoSync==false && Silent==false) {
                window.Show();
            } else {
                if (DoSync) {
                    // SilentSync's result becomes the exit code, 0 on success and -1 on failure.
                    // /sync takes precedence when /silent is also given.
                    if (window.SilentSync(null)) {
                        Environment.Exit(0);
                    } else {
                        Environment.Exit(-1);
                    }
                }
                else {
                    // In silent mode with stored credentials, the flags are computed once by
                    // calling the watcher handler directly, which never reads its event args, and
                    // then polling starts. Without credentials the window is shown instead.
                    if (window.AuthFileExists()) {
                        iniWatcher_Changed(this, null);
                        StartPolling();
                    } else {
                        window.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes loginPollMode and inSync from the INI file. It runs from the watcher on each
        /// change and once directly from startup, and each key is null-checked before the
        /// case-insensitive comparison.
        /// </summary>
        private void iniWatcher_Changed(object sender, FileSystemEventArgs e) {
            ComLibs ComLibs                                    = InitialiseComLibs();

            Thread.Sleep(50);
            // Clearing this lets Timer_Tick log the disabled-polling notice again after each INI
            // change.
            warnMessage                                        = false;

            // loginPollMode is true only when RuntimeMode exists and equals "L" in any case; a
            // missing key or any other mode gives false.
            if (ComLibs.ReadINIFile(Path.Combine(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile), IXLAVO.Properties.Resources.ApplicationName, "RuntimeMode") != null && ComLibs.ReadINIFile(Path.Combine(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile), IXLAVO.Properties.Resources.ApplicationName, "RuntimeMode").Equals("L", StringComparison.CurrentCultureIgnoreCase)) {
                loginPollMode                                  = true;
            }
            else {
                loginPollMode                                  = false;
            }

            // inSync is true only when Sync equals "L" in any case, so the "N" written at startup,
            // or a missing key, gives false.
            if (ComLibs.ReadINIFile(Path.Combine(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile), IXLAVO.Properties.Resources.ApplicationName, "Sync") != null && ComLibs.ReadINIFile(Path.Combine(ApplicationPath, IXLAVO.Properties.Settings.Default.SettingsINIFile), IXLAVO.Properties.Resources.ApplicationName, "Sync").Equals("L", StringComparison.CurrentCultureIgnoreCase)) {
                inSync                                         = true;
            }
            else {
                inSync                                         = false;
            }
        }

        /// <summary>
        /// Uses a new MainWindow rather than the field, and creates the directories first so the
        /// log write below has somewhere to go.
        /// </summary>
        private void currentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args) {
            MainWindow            window                       = new MainWindow(false);
            Exception             e                            = (Exception)args.ExceptionObject;

            window.CreateDirectories();

            // Organisation starts empty and only StartPolling replaces it, so jobs are reset only
            // once polling has loaded an organisation that has an ID.
            if (Organisation != null) {
                if (Organisation.IROrganisationID.HasValue) {
                    window.ResetJobs();
                }
            }

            // The report is sent only when the service's connectivity endpoint answers. Before
            // that, the stored debug settings are decrypted, Base64-decoded as UTF-8 JSON and
            // deserialized.
            if (CheckInternetConnectivity()) {
                DebugSettings debugSettings                    = ComLibs.JsonToObject<DebugSettings>(Encoding.UTF8.GetString(Convert.FromBase64String(LogEnc.Decrypt(IXLAVO.Properties.Settings.Default.DebugInfo, "<encryption-key>"))));
                ComLibs.SendExceptionMessage(debugSettings, ApplicationPath, Globals.OrganisationSerialKey, Globals.LoginID, Globals.ApplicationVersion, e);
            }

            // The entry holds the message and stack trace, then the inner exception's message and
            // stack trace, or "(None)" and an empty string when there is no inner exception.
            window.WriteExceptionLogEntry(String.Format("{0}\r\n{1}\r\nInner Exception:{2}\r\n{3}", e.Message, e.StackTrace, e.InnerException!=null ? e.InnerException.Message : "(None)", e.InnerException!=null ? e.InnerException.StackTrace : string.Empty));
            MessageBox.Show(IXLAVO.Properties.Resources.ApplicationTerminatedMessage, IXLAVO.Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
            // After logging and informing the user, the process always ends with exit code -1.
            Environment.Exit(-1);
        }

        /// <summary>
        /// Sets up polling and is called only in silent mode with stored credentials. It loads the
        /// organisation, takes the poll interval from the server or falls back to the setting, logs
        /// the starting value, resets jobs, then starts both timers.
        /// </summary>
        private void StartPolling() {
            string WorkingOrganisation                       = null;
            int    PollIntervalMins                          = IXLAVO.Properties.Settings.Default.PollPeriodMinutes;

            // Both timers are DispatcherTimers created on the UI thread, so their Tick handlers
            // run on that thread.
            IntervalTimer                                    = new DispatcherTimer();
            Timer                                            = new DispatcherTimer();

            IntervalTimer.Tick                               += IntervalTimer_Tick;
            Timer.Tick                                       += Timer_Tick;

            (bool Success, string ErrorMessage, OrganisationDefinition Organisation) = window.GetOrganisation();

            // Without an organisation, polling cannot proceed, so the app shows an error and exits
            // with -1.
            if (!Success) {
                MessageBox.Show(string.Format(IXLAVO.Properties.Resources.CannotSelectOrganisationError, WorkingOrganisation), IXLAVO.Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(-1);
            }

            // Stored in the field so the exception handler can check for an organisation ID.
            this.Organisation                                = Organisation;
            (bool GotPollInterval, int NewPollInterval)      = window.GetPollInterval();

            // A failed interval lookup falls back to the PollPeriodMinutes setting.
            if (!GotPollInterval) {
                PollIntervalMins                             = IXLAVO.Properties.Settings.Default.PollPeriodMinutes;
            }
            else {
                PollIntervalMins                             = NewPollInterval;
            }

            // Compares against the starting value taken from the setting. With a setting of 15 and
            // a server value of 5, it logs "5 minutes (overridden by server)" and PollInterval
            // becomes 5. The "s" suffix appears only for values above 1.
            if (PollIntervalMins==PollInterval) {
                window.WriteLogEntry(String.Format("Initial poll interval: {0} minute{1}", PollIntervalMins, PollIntervalMins>1 ? "s":""));
            }
            else {
                PollInterval                                 = PollIntervalMins;
                window.WriteLogEntry(String.Format("Initial poll interval: {0} minute{1} (overridden by server)", PollIntervalMins, PollIntervalMins>1 ? "s":""));
            }

            // TimeSpan normalises minutes above 59, so a PollInterval of 90 gives 1 hour 30
            // minutes.
            IntervalTimer.Interval                           = new TimeSpan(0, 1, 0);
            Timer.Interval                                   = new TimeSpan(0, PollInterval, 0);
            window.ResetJobs();
            IntervalTimer.Start();
            Timer.Start();
        }

        /// <summary>
        /// Runs once a minute. It asks the server for the interval and falls back to the setting on
        /// failure. Only a changed value updates PollInterval, logs and retimes Timer: for example,
        /// going from 15 to 10 logs "New poll interval: 10 minutes" and sets Timer to 10 minutes.
        /// </summary>
        private void IntervalTimer_Tick(object sender, EventArgs e) {
            int PollIntervalMins                              = IXLAVO.Properties.Settings.Default.PollPeriodMinutes;
            (bool Success, int NewPollInterval)               = window.GetPollInterval();

            if (!Success) {
                PollIntervalMins                              = IXLAVO.Properties.Settings.Default.PollPeriodMinutes;
            } else {
                PollIntervalMins                              = NewPollInterval;
            }

            if (PollIntervalMins!=PollInterval) {
                PollInterval                                  = PollIntervalMins;
                window.WriteLogEntry(String.Format("New poll interval: {0} minute{1}", PollIntervalMins, PollIntervalMins>1 ? "s":""));
                Timer.Interval                                = new TimeSpan(0, PollInterval, 0);
            }
        }

        /// <summary>
        /// Polls only when the runtime mode is "L", no sync is marked in the INI file and
        /// CheckPollingStatus agrees.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e) {
            TaskbarIcon         tb                            = (TaskbarIcon) FindResource("TrayIcon");

            if (loginPollMode) {
                if (!inSync) {
                    if (window.CheckPollingStatus()) {
                        // The check runs on its own thread so the dispatcher keeps running, and it
                        // receives the tray icon as its argument.
                        Thread thread                         = new Thread(new ParameterizedThreadStart(window.CheckPendingJobs));
                        thread.Start(tb);
                    }
                }
            }
            else {
                // Logged once, until the next INI change clears warnMessage.
                if (!warnMessage) {
                    warnMessage                               = true;
                    window.WriteLogEntry("Polling disabled as runtime mode != Start at login.");
                }
            }
        }

        /// <summary>
        /// Returns true only when a network is available and opening "&lt;service
        /// URL&gt;/Connectivity/Check" succeeds, using the dev or the normal URL according to
        /// DevServerMode. The stream is closed unread, and any exception gives false.
        /// </summary>
        private bool CheckInternetConnectivity() {
            if (NetworkInterface.GetIsNetworkAvailable()) {
                using (WebClient client = new WebClient()) {
                    try {
                        string            url                   = string.Format("{0}/{1}", Globals.DevServerMode ? IXLAVO.Properties.Settings.Default.DevBIForMYOBWSURL : IXLAVO.Properties.Settings.Default.BIForMYOBWSURL, "Connectivity/Check");

                        client.OpenRead(url).Close();
                        return true;
                    }
                    catch (Exception) {
                        return false;
                    }
                }
            }

            return false;
        }
    }
}
