/*
 * Runs data extracts for the company rows shown in this window, either for one row on request or
 * for every eligible row in turn, each time on a BackgroundWorker. A row's sync event or the
 * Extract All button first checks companies of DB type MYOB_STD (login, driver, and for Extract
 * All the file's existence). It then hands CompanyDetail values to a worker, which builds a fresh
 * Extract, applies tuning values from the settings INI file and calls DoExtract. The Extract
 * reports progress through events whose handlers set shared flags and times, and a DispatcherTimer
 * and the status display read these for the row at SelectedCompanyDetail. Controls are disabled
 * while a worker runs and re-enabled by its completion handler, a watcher on the INI file toggles
 * them by its Sync entry, and the window refuses to close while either worker is busy.
 */
using ComLibs;
using IXLAVO.User_Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using System.Windows.Threading;
using System.ServiceModel;
using ETLLib;
using ucCompanyExtract = IXLAVO.User_Controls.ucCompany;

namespace IXLAVO
{
    /// <summary>
    /// Interaction logic for ExtractCompanies.xaml
    /// </summary>
    public partial class ExtractCompanies : Window
    {
        /// <summary>
        /// Each delegate lets its matching UI method re-invoke itself through Dispatcher.Invoke
        /// when it is called off the UI thread.
        /// </summary>
        private delegate void ApplicationClosingCancelledDelegate(string message);
        private delegate void ClearCompanyExtractStatusDelegate();
        private delegate void DisplayApplicationStatusInformationDelegate(string message);
        private delegate void DisplayCompanySlotsDelegate();
        private delegate void DisplayExtractStatusInformationDelegate(string ts);
        private delegate void EnableCompanySlotsDelegate(bool enable);
        private delegate void EnableExtractAllCompaniesDelegate(bool enable);

        /// <summary>
        /// The settings INI file and the irdbTemplates folder are both resolved against this
        /// directory.
        /// </summary>
        string ApplicationPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
        string IRCloudUserName { get; set; }
        public ETL_LogDirectory LogDirectory { get; set; }
        public OrganisationDefinition Organisation { get; set; }
        public CompanyDetail SelectedCompanyDetail { get; set; }
        /// <summary>
        /// Filled on the UI thread by the Extract All click handler and then walked by
        /// extractCompaniesBW_DoWork, so it must not change while that worker runs.
        /// </summary>
        private List<CompanyDetail> extractCompanies = new List<CompanyDetail>();
        List<Collection> MYOBSTDCollections;
        /// <summary>
        /// Index i here matches spCompanies.Children[i], because DisplayCompanySlots adds exactly
        /// one row per slot in list order; the enable, clear and Extract All loops rely on that.
        /// </summary>
        List<CompanySlotInformation> CompanySlots;

        /// <summary>
        /// Created in a field initializer on the thread that builds the window, so its Tick handler
        /// runs on that dispatcher's thread.
        /// </summary>
        readonly DispatcherTimer ExtractTimer = new DispatcherTimer();

        /// <summary>
        /// Start and end times come from the Extract's events, except ExtractStartTime, which each
        /// worker sets just before DoExtract and the timer uses as the elapsed-time origin.
        /// </summary>
        DateTime? ExtractStartTime { get; set; }
        DateTime? ExtractEndTime { get; set; }
        DateTime? UploadStartTime { get; set; }
        DateTime? UploadEndTime { get; set; }

        /// <summary>
        /// extractBW handles a single row's sync and extractCompaniesBW handles Extract All; the
        /// close guard and the INI watcher check both of them.
        /// </summary>
        private readonly BackgroundWorker extractBW = new BackgroundWorker();
        private readonly BackgroundWorker extractCompaniesBW = new BackgroundWorker();

        /// <summary>
        /// These four flags are set only by the Extract event handlers and are read by the timer
        /// tick and by every status display call.
        /// </summary>
        bool InExtract { get; set; }
        bool InUpload { get; set; }
        bool ExtractComplete { get; set; }
        bool ExtractStatus { get; set; }

        public string APIKey { get; set; }

        /// <summary>
        /// This constructor leaves CompanySlots, Organisation and the other inputs unset.
        /// </summary>
        public ExtractCompanies()
        {
            InitializeComponent();
        }

        //Added for passing the companies. 
        public ExtractCompanies(OrganisationDefinition organisation,
            List<CompanySlotInformation> slots,
            ETL_LogDirectory logDirectory,
            List<Collection> myobSTDCollections,
            string userName,
            string apiKey)
        {
            // Stores the inputs that the Loaded handler, the slot rows and every extract read
            // later.
            Organisation = organisation;
            CompanySlots = slots;
            LogDirectory = logDirectory;
            MYOBSTDCollections = myobSTDCollections;
            IRCloudUserName = userName;
            APIKey = apiKey;

            InitializeComponent();
        }

        /// <summary>
        /// Builds a new ComLibs from application settings and resources on every call, and nothing
        /// is cached, so each caller gets its own instance with the settings as they are at that
        /// moment.
        /// </summary>
        private ComLibs.ComLibs InitialiseComLibs()
        {
            return new ComLibs.ComLibs(Assembly.GetExecutingAssembly().GetName().Name,
                                        Properties.Resources.ApplicationName,
                                        Properties.Settings.Default.MYOBProviderModel,
                                        Properties.Settings.Default.MYOBConnectionString,
                                        Properties.Settings.Default.MYOBConnectionStringNoPrompt,
                                        Properties.Settings.Default.MYOBODBCDriverSignature,
                                        Properties.Settings.Default.IRDBImportConnectionString,
                                        Properties.Settings.Default.IRDBTemplate,
                                        Properties.Settings.Default.CustomSQLTemplate,
                                        Properties.Settings.Default.AdvancedIRDBTemplate,
                                        Properties.Settings.Default.BIForMYOBParentURL,
                                        Properties.Settings.Default.MYOBInvalidODBCDriverMessage,
                                        Properties.Settings.Default.MYOBInvalidLoginDriverMessage,
                                        Properties.Resources.CannotCreateDirectoryMessage,
                                        Properties.Resources.CannotDownloadExtractTemplateMessage,
                                        Properties.Resources.InvalidCompanyFileConnection,
                                        Properties.Resources.NoCompanyFileDataDownloaded,
                                        Properties.Resources.NoCompanyFilesFound,
                                        Properties.Resources.InvalidCountryMessage,
                                        Properties.Settings.Default.BetaVersion,
                                        Properties.Settings.Default.DevBIForMYOBParentURL,
                                        Globals.DevServerMode,
                                        Globals.CountrySubstitutions,
                                        Properties.Settings.Default.SettingsINIFile,
                                        Properties.Resources.ApplicationName,
                                        null);
        }

        /// <summary>
        /// The API base URI is taken from the APIBaseURI key of the settings INI file. A null or
        /// empty value falls back to the ARLBaseURI application setting. A new Extract is built per
        /// company, so handlers attached by the caller belong to that run only.
        /// </summary>
        private Extract InitialiseExtract(string userName, string apiKey, OrganisationDefinition organisation, CompanyDefinition company, ETL_LogDirectory log)
        {            
            ComLibs.ComLibs comLibs = InitialiseComLibs();
            string ARLBaseURI = comLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APIBaseURI");
            if (String.IsNullOrEmpty(ARLBaseURI))
            {
                ARLBaseURI = Properties.Settings.Default.ARLBaseURI;
            }
           
            return new Extract(Assembly.GetExecutingAssembly().GetName().Name,
                                Properties.Resources.ApplicationName,
                                userName,
                                APIKey,
                                organisation,
                                company,
                                log,
                                Properties.Settings.Default.BIForMYOBWSURL,
                                Properties.Settings.Default.UploadFileWSURL,
                                Properties.Settings.Default.MYOBProviderModel,
                                Properties.Settings.Default.MYOBConnectionString,
                                Properties.Settings.Default.MYOBConnectionStringNoPrompt,
                                Properties.Settings.Default.MYOBODBCDriverSignature,
                                Properties.Settings.Default.IRDBImportConnectionString,
                                Properties.Settings.Default.IRDBTemplate,
                                Properties.Settings.Default.AdvancedIRDBTemplate,
                                Properties.Settings.Default.BIForMYOBParentURL,
                                Properties.Settings.Default.Force32BitLoad,
                                Properties.Settings.Default.SQLServer_SchemaDB,
                                Properties.Settings.Default.CustomSQLTemplate,
                                Properties.Settings.Default.CopyDB,
                                Properties.Settings.Default.CompressExtract,
                                Properties.Settings.Default.PasswordProtectExtract,
                                Properties.Settings.Default.MYOBInvalidODBCDriverMessage,
                                Properties.Settings.Default.MYOBInvalidLoginDriverMessage,
                                Properties.Resources.CannotCreateDirectoryMessage,
                                Properties.Resources.CannotDownloadExtractTemplateMessage,
                                Properties.Resources.InvalidCompanyFileConnection,
                                Properties.Resources.CannotCopyFileError,
                                Properties.Resources.CannotDeleteFileMessage,
                                Properties.Resources.CannotMoveFileMessage,
                                Properties.Resources.CompanyFileNotFound,
                                Properties.Resources.CopyAccountingDB,
                                Properties.Resources.ExtractingDataMessage,
                                Properties.Resources.InvalidCompanyFile,
                                Properties.Resources.InvalidPayrollFile,
                                Properties.Resources.NoCompanyFileDataDownloaded,
                                Properties.Resources.NoCompanyFilesFound,
                                Properties.Resources.SilentCompanyExtractComplete,
                                Properties.Resources.SilentExtractComplete,
                                Properties.Resources.SilentStartingCompanyExtract,
                                Properties.Resources.UploadingExtractMessage,
                                Properties.Resources.VerifyingUploadMessage,
                                Properties.Resources.SchedulePostProcessingMessage,
                                Properties.Resources.InvalidCountryMessage,
                                Properties.Settings.Default.BetaVersion,
                                Properties.Settings.Default.DevBIForMYOBWSURL,
                                Properties.Settings.Default.DevUploadFileWSURL,
                                Properties.Settings.Default.DevBIForMYOBParentURL,
                                Globals.DevServerMode,
                                Globals.CountrySubstitutions,
                                Properties.Settings.Default.SettingsINIFile,
                                Properties.Resources.ApplicationName,
                                null,
                                Properties.Settings.Default.LowPriorityImport,
                                ARLBaseURI);
        }

        /// <summary>
        /// Sets up the INI watcher, wires the two workers' handlers, builds the slot rows and
        /// enables Extract All only if some slot is both used and a desktop file. The watcher is
        /// limited to LastWrite changes of the settings INI file in the application directory.
        /// </summary>
        private void frmBI4CloudConnectorExtractCompanies_Loaded(object sender, RoutedEventArgs e)
        {
            Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;

            // Create new FileSystemWatcher and set its properties.
            FileSystemWatcher watcher = new FileSystemWatcher
            {
                Path = ApplicationPath,
                NotifyFilter = NotifyFilters.LastWrite,
                Filter = Properties.Settings.Default.SettingsINIFile
            };

            // Add event handler 
            watcher.Changed += iniWatcher_Changed;

            // Begin watching.
            watcher.EnableRaisingEvents = true;


            //Attach to the background workers.
            extractBW.DoWork += extractBW_DoWork;
            // The workers are wired here rather than in the constructor, so no extract can start
            // before the window has loaded.
            extractBW.RunWorkerCompleted += extractBW_RunWorkerCompleted;

            extractCompaniesBW.DoWork += extractCompaniesBW_DoWork;
            extractCompaniesBW.RunWorkerCompleted += extractCompaniesBW_RunWorkerCompleted;

            DisplayApplicationStatusInformation(string.Empty);
            lblApplicationVersion.Content = string.Format("Version: {0} {1}", appVersion.ToString(), Properties.Settings.Default.BetaVersion ? " (Beta)" : string.Empty);

            // The rows must exist before the enable logic below, and before any later call indexes
            // spCompanies.Children by slot.
            DisplayCompanySlots();

            // Example: with three slots where only slot 2 is Used and DesktopFile, the count is 1
            // and the button is enabled; with no such slot it stays disabled.
            if (CompanySlots.Where(cs=>cs.DesktopFile && cs.Used).Count() > 0)
            {
                EnableDisableExtractAllCompanies(true);
            }
            else
            {
                EnableDisableExtractAllCompanies(false);
            }         
        }

        /// <summary>
        /// FileSystemWatcher raises Changed on a thread-pool thread, which is why the enable
        /// methods marshal to the dispatcher. The short sleep gives the writer time to finish
        /// before the file is read. Sync=Y, in any case, disables both the button and the rows. Any
        /// other value, or a missing entry, enables them. While an extract runs nothing changes:
        /// its completion enables them.
        /// </summary>
        private void iniWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            ComLibs.ComLibs comLibs = InitialiseComLibs();
            // The instance is built before the sleep, and the Sync entry is read after it.
            Thread.Sleep(50);

            // While a worker runs, the controls stay disabled and only that worker's completion
            // handler re-enables them, so an INI edit cannot enable them mid-run.
            if (extractBW.IsBusy || extractCompaniesBW.IsBusy)
            {
                return;
            }

            // Each ReadINIFile call reads the file again; the null check separates a missing entry
            // from a present one.
            if (comLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync") != null)
                if (comLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync").Equals("Y", StringComparison.CurrentCultureIgnoreCase))
                {
                    EnableDisableExtractAllCompanies(false);
                    EnableDisableCompanySlots(false);
                }
                else
                {
                    EnableDisableExtractAllCompanies(true);
                    EnableDisableCompanySlots(true);
                }
            else
            {
                EnableDisableExtractAllCompanies(true);
                EnableDisableCompanySlots(true);
            }
        }

        /// <summary>
        /// Runs on a worker thread with the CompanyDetail passed by c_SyncButtonPressed as
        /// e.Argument. It reads the three tuning values from the INI file, attaches the status
        /// handlers to a fresh Extract, starts the elapsed-time timer and blocks in DoExtract until
        /// the extract returns.
        /// </summary>
        private void extractBW_DoWork(object sender, DoWorkEventArgs e)
        {
            string message = null;

            CompanyDetail companyDetail = (CompanyDetail)e.Argument;
            Extract extractToProcess = InitialiseExtract(IRCloudUserName, APIKey, Organisation, companyDetail.Company, LogDirectory);

            string APIValue = null;
            // Defaults used when the INI entries are absent. A non-empty APIMaxRecords replaces
            // this whole list in its own order; for example "500,250" gives [500, 250].
            List<int> APIMaxRecordsCount = new List<int> { 1000, 800, 600, 400, 200, 100, 50, 25 };
            int APITimeout = 100;
            int MaxRetryCount = 5;

            ComLibs.ComLibs comLibs = InitialiseComLibs();

            APIValue = comLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APIMaxRecords");
            if (!String.IsNullOrEmpty(APIValue))
            {
                // Each comma-separated entry goes through Convert.ToInt32, so a non-numeric entry
                // throws here. The worker then ends and the exception reaches
                // extractBW_RunWorkerCompleted as e.Error.
                APIMaxRecordsCount = new List<int> {};
                foreach (string count in APIValue.Split(','))
                {
                    APIMaxRecordsCount.Add(Convert.ToInt32(count));
                }
            }

            APIValue = comLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APITimeout");
            if (!String.IsNullOrEmpty(APIValue))
            {
                // An unparsable APITimeout falls back to 100, the same as a missing one.
                if (int.TryParse(APIValue, out int testValue))
                {
                    APITimeout = testValue;
                }
                else
                {
                    APITimeout = 100;
                }
            }            

            APIValue = comLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "MaxRetryCount");
            if (!String.IsNullOrEmpty(APIValue))
            {
                // An unparsable MaxRetryCount falls back to 5, the same as a missing one.
                if (int.TryParse(APIValue, out int testValue))
                {
                    MaxRetryCount = testValue;
                }
                else
                {
                    MaxRetryCount = 5;
                }                
            }

            // The handlers copy each event's sender into the window's flags and times, which the
            // timer and DisplayExtractStatusInformation then read.
            extractToProcess.DisplayApplicationStatus += extract_DisplayApplicationStatus;
            extractToProcess.DisplayExtractStatus += extract_DisplayExtractStatus;
            extractToProcess.ExtractComplete += extract_ExtractComplete;
            extractToProcess.ExtractEndTime += extract_ExtractEndTime;
            extractToProcess.ExtractStatus += extract_ExtractStatus;
            extractToProcess.InExtract += extract_InExtract;
            extractToProcess.InUpload += extract_InUpload;
            extractToProcess.UploadEndTime += extract_UploadEndTime;
            extractToProcess.UploadStartTime += extract_UploadStartTime;

            // Set before the timer starts so the first tick measures from now, and passed to
            // DoExtract as well.
            ExtractStartTime = DateTime.Now;
            // Removing before adding keeps exactly one Tick subscription however many extracts
            // have run in this window.
            ExtractTimer.Tick -= ExtractTimer_Tick;
            ExtractTimer.Tick += ExtractTimer_Tick;
            // TimerTickInterval is taken as whole seconds.
            ExtractTimer.Interval = new TimeSpan(0, 0, Properties.Settings.Default.TimerTickInterval);
            ExtractTimer.Start();


            extractToProcess.DoExtract(Convert.ToInt32(companyDetail.Company.CompanyID),  ExtractStartTime, ref message, true, string.Format("{0} NOPROMPT", companyDetail.Company.CompanyCountry), false, null, false, APIMaxRecordsCount, APITimeout, MaxRetryCount);

            // The worker returns the same CompanyDetail it received.
            e.Result = companyDetail;
            
        }

        /// <summary>
        /// Runs on the UI thread after DoExtract returns or throws. It stops the timer and gives
        /// the row a final status: an empty string when ExtractStatus was reported true and nothing
        /// threw, otherwise "CLEAR". Both go through DisplayExtractStatusInformation as the
        /// duration text.
        /// </summary>
        private void extractBW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ExtractTimer.Stop();

            if (ExtractStatus && e.Error == null)
            {
                DisplayExtractStatusInformation(string.Empty);
            }
            else
            {
                DisplayExtractStatusInformation("CLEAR");
            }

            // Shown after the row status is set, as a modal Stop box; the controls are re-enabled
            // only once it is dismissed.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
            }

            // This is the only place that re-enables the controls after a single-row extract; the
            // INI watcher skips its changes while this worker is busy.
            EnableDisableCompanySlots(true);
            EnableDisableExtractAllCompanies(true);
        }

        /// <summary>
        /// Shows elapsed time for the current phase on the selected row. Extract time is formatted
        /// as hours, minutes and seconds: 1h 5m 3s shows "01h05m03s", and the Hours component drops
        /// whole days. Upload time uses total minutes: 75 min 4 s shows "75m04s".
        /// </summary>
        private void ExtractTimer_Tick(object sender, EventArgs e)
       {
            TimeSpan ts;

            if (InExtract)
            {
                // Convert.ToDateTime on a null DateTime? gives DateTime.MinValue, so an unset
                // start time would yield a very large span.
                ts= DateTime.Now.Subtract(Convert.ToDateTime(ExtractStartTime));
                DisplayExtractStatusInformation(string.Format("{0:00}h{1:00}m{2:00}s", ts.Hours, ts.Minutes, ts.Seconds));
            }

            // When both flags are true, this upload display runs second and overwrites the extract
            // display.
            if (InUpload)
            {
                ts = DateTime.Now.Subtract(Convert.ToDateTime(UploadStartTime));
                DisplayExtractStatusInformation(string.Format("{0:#0}m{1:00}s", (int)ts.TotalMinutes, ts.Seconds));
            }
        }
        /// <summary>
        /// Every Extract event handler here gets its value through sender, not through EventArgs;
        /// this handler shows sender as a string, null when it is not one.
        /// </summary>
        private void extract_DisplayApplicationStatus(object sender, System.EventArgs e)
        {
            DisplayApplicationStatusInformation(sender as string);
        }
        private void extract_DisplayExtractStatus(object sender, System.EventArgs e)
        {
            DisplayExtractStatusInformation(sender as string);
        }
        /// <summary>
        /// A null sender is read as false; any other sender goes through Convert.ToBoolean, so a
        /// bool or a "True"/"False" string both work.
        /// </summary>
        private void extract_ExtractComplete(object sender, System.EventArgs e)
        {
            if (sender != null)
            {
                ExtractComplete = Convert.ToBoolean(sender);
            }
            else
            {
                ExtractComplete = false;
            }
        }
        /// <summary>
        /// A null sender clears the end time, and any other value goes through Convert.ToDateTime.
        /// </summary>
        private void extract_ExtractEndTime(object sender, System.EventArgs e)
        {
            if (sender != null)
            {
                ExtractEndTime = Convert.ToDateTime(sender);
            }
            else
            {
                ExtractEndTime = null;
            }
        }
        /// <summary>
        /// ExtractStatus picks the final row display in both workers: true gives an empty status
        /// string and false gives "CLEAR".
        /// </summary>
        private void extract_ExtractStatus(object sender, System.EventArgs e)
        {
            if (sender != null)
            {
                ExtractStatus = Convert.ToBoolean(sender);
            }
            else
            {
                ExtractStatus = false;
            }
        }
        /// <summary>
        /// InUpload and InExtract gate which elapsed time the timer tick shows.
        /// </summary>
        private void extract_InUpload(object sender, System.EventArgs e)
        {
            if (sender != null)
            {
                InUpload = Convert.ToBoolean(sender);
            }
            else
            {
                InUpload = false;
            }
        }
        private void extract_InExtract(object sender, System.EventArgs e)
        {
            if (sender != null)
            {
                InExtract = Convert.ToBoolean(sender);
            }
            else
            {
                InExtract = false;
            }
        }
        /// <summary>
        /// UploadStartTime is the origin of the upload elapsed time in ExtractTimer_Tick.
        /// </summary>
        private void extract_UploadStartTime(object sender, System.EventArgs e)
        {
            if (sender != null)
            {
               UploadStartTime = Convert.ToDateTime(sender);
            }
            else
            {
                UploadStartTime = null;
            }
        }
        private void extract_UploadEndTime(object sender, System.EventArgs e)
        {
            if (sender != null)
            {
                UploadEndTime = Convert.ToDateTime(sender);
            }
            else
            {
                UploadEndTime = null;
            }
        }

        /// <summary>
        /// Can be called from the UI thread, a worker thread or the watcher's thread. CheckAccess
        /// sends off-thread calls through a blocking Invoke that re-enters this method on the UI
        /// thread.
        /// </summary>
        private void EnableDisableExtractAllCompanies(bool enabled)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new EnableExtractAllCompaniesDelegate(EnableDisableExtractAllCompanies), enabled);
            }
            else
            {
                btnExtractAllCompanies.IsEnabled = enabled;
            }
        }

        /// <summary>
        /// An empty string clears the application status label; Loaded calls this with one at
        /// startup.
        /// </summary>
        private void DisplayApplicationStatusInformation(string message)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new DisplayApplicationStatusInformationDelegate(DisplayApplicationStatusInformation), message);
            }
            else
            {
                lblApplicationStatusInformation.Content = message;
            }
        }

        /// <summary>
        /// Writes to the row found by SelectedCompanyDetail.ArrayIndex, not to a row passed in, so
        /// the caller must have set SelectedCompanyDetail to the company being processed first.
        /// Along with the given text, the row gets the current flags and all four times.
        /// </summary>
        private void DisplayExtractStatusInformation(string duration)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new DisplayExtractStatusInformationDelegate(DisplayExtractStatusInformation), duration);
            }
            else
            {
                // The row is located by its position in spCompanies, which matches the slot index.
                var control = spCompanies.Children[Convert.ToInt32(SelectedCompanyDetail.ArrayIndex)] as ucCompanyExtract;
                control.DisplayExtractStatus(InExtract,InUpload,ExtractComplete,duration,ExtractStartTime,ExtractEndTime,UploadStartTime,UploadEndTime);
            }
        }

        /// <summary>
        /// Rebuilds all rows from CompanySlots. Clearing first means a repeated call replaces the
        /// rows instead of adding duplicates.
        /// </summary>
        private void DisplayCompanySlots()
        {
            //Display the forms for the licensed companies.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new DisplayCompanySlotsDelegate(DisplayCompanySlots));
            }
            else
            {
                spCompanies.Children.Clear();

                //Based upon the licenced slots.
                for (int slotID = 0; slotID < CompanySlots.Count; slotID++)
                {
                    ucCompanyExtract companyExtract;
                    // Used slots are built with their stored company, and unused slots only with
                    // the organisation.
                    if (CompanySlots[slotID].Used)
                    {
                        companyExtract = new User_Controls.ucCompany(slotID, slotID + 1, Organisation, CompanySlots[slotID].Company);
                    }
                    else
                    {
                        companyExtract = new User_Controls.ucCompany(slotID, slotID + 1, Organisation);
                    }

                    // Both slotID and slotID + 1 go to the control, and the name takes the
                    // one-based form: slot 0 becomes "ucCompanyExtract1".
                    companyExtract.Name = string.Format("ucCompanyExtract{0}", slotID + 1);
                    companyExtract.SyncButtonPressed += c_SyncButtonPressed;
                    // This window only extracts: its rows have no Edit (nothing here handles it).
                    companyExtract.btnEditCompany.Visibility = Visibility.Collapsed;
                    spCompanies.Children.Add(companyExtract);
                }

            }
        }

        /// <summary>
        /// Loops over CompanySlots.Count but indexes the row panel, which is correct only while the
        /// rows match the slots one to one.
        /// </summary>
        private void EnableDisableCompanySlots(bool enabled)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new EnableCompanySlotsDelegate(EnableDisableCompanySlots), enabled);
            }
            else
            {
                for (int i = 0; i < CompanySlots.Count; i++)
                {
                    spCompanies.Children[i].IsEnabled = enabled;
                }
            }
        }

        /// <summary>
        /// Handles one row's sync request: sender is that row's CompanyDetail. It refreshes the
        /// company from the control, disables all controls and checks login for MYOB_STD files. It
        /// then either starts extractBW or undoes the disables. Other DB types go straight to the
        /// worker without any check.
        /// </summary>
        private void c_SyncButtonPressed(object sender, EventArgs e)
        {
            ComLibs.ComLibs.FailureReason failureReason = ComLibs.ComLibs.FailureReason.None;
            string failureMessage = null;
            bool success = true;
 
            // Kept in the field so DisplayExtractStatusInformation, called from the worker and the
            // timer, targets this row.
            SelectedCompanyDetail = sender as CompanyDetail;

            ComLibs.ComLibs comLibs = InitialiseComLibs();

            //Get the latest company information
            var control = spCompanies.Children[Convert.ToInt32(SelectedCompanyDetail.ArrayIndex)] as ucCompanyExtract;
            // Takes the company currently held by the row control, so the extract uses what the
            // row holds now, not what CompanyDetail held when the event was built.
            SelectedCompanyDetail.Company = control.Company;
            // The template file name comes from ComLibs for this organisation and company, and is
            // placed in the irdbTemplates folder under the application directory.
            SelectedCompanyDetail.Company.AccountingIRDBExportTemplate = Path.Combine(ApplicationPath, "irdbTemplates", comLibs.GetIRDBtemplateName(Organisation,SelectedCompanyDetail.Company));

            // Disabled before the checks so no second extract can be requested while login dialogs
            // are open.
            EnableDisableCompanySlots(false);
            EnableDisableExtractAllCompanies(false);

            // The comparison ignores case, so "myob_std" also takes this path.
            if (SelectedCompanyDetail.Company.DBType.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))
            {

                // A blank stored user name falls back to the default administrator user name
                // setting.
                if (!comLibs.CanLogInMYOBFile(SelectedCompanyDetail.Company.AccountingPath,
                                                string.IsNullOrEmpty(SelectedCompanyDetail.Company.AccountingUserName)
                                                    ? Properties.Settings.Default.DefaultMYOBAdministratorUserName
                                                    : SelectedCompanyDetail.Company.AccountingUserName,
                                                SelectedCompanyDetail.Company.AccountingPassword,
                                                SelectedCompanyDetail.Company.AccountingType, ref failureReason, ref failureMessage))
                {
                    // On an invalid login the user is asked for a password. Accepting stores it on
                    // the company and leaves success true, so the extract proceeds. Cancelling or
                    // closing the dialog, a null or false result, stops it with a message.
                    if (failureReason == ComLibs.ComLibs.FailureReason.InvalidLogin)
                    {
                        MYOBLogin myobLogin = new MYOBLogin(SelectedCompanyDetail.Company.AccountingType, 
                                                            SelectedCompanyDetail.Company.AccountingPath, 
                                                            string.IsNullOrEmpty(SelectedCompanyDetail.Company.AccountingUserName) ? 
                                                                        Properties.Settings.Default.DefaultMYOBAdministratorUserName : 
                                                                        SelectedCompanyDetail.Company.AccountingUserName,
                                                            false, "http://localhost:8080/AccountRight");
                        myobLogin.Owner = this;
                        bool? dialogResult = myobLogin.ShowDialog();
                        // ShowDialog returns bool?; only an explicit true counts as accepted.
                        if (dialogResult != null && Convert.ToBoolean(dialogResult))
                        {
                            SelectedCompanyDetail.Company.AccountingPassword = myobLogin.Password;
                        }
                        else
                        {
                            success = false;
                            MessageBox.Show(Properties.Resources.CancelEnterMYOBCredentialsMessageExtract, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
                        }
                    }

                    // A missing compatible driver or a connection failure each stop this extract;
                    // the connection case shows the message that ComLibs returned.
                    if (failureReason == ComLibs.ComLibs.FailureReason.InvalidODBCDriver)
                    {
                        success = false;
                        MessageBox.Show(string.Format(Properties.Resources.NoCompatibleODBCDriverInstalledExtractAll, SelectedCompanyDetail.Company.CompanyName), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
                    }

                    if (failureReason == ComLibs.ComLibs.FailureReason.CannotConnect)
                    {
                        success = false;
                        MessageBox.Show(failureMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
                    }
                }
            }

            //Call the background worker to process.
            if (success)
            {
                // Passes the CompanyDetail as the worker's argument; the worker also reads the
                // shared SelectedCompanyDetail for status display.
                extractBW.RunWorkerAsync(SelectedCompanyDetail);
            }
            else
            {
                // On failure, undo the disables done above and reset this row's status.
                DisplayExtractStatusInformation("CLEAR");
                EnableDisableCompanySlots(true);
                EnableDisableExtractAllCompanies(true);
            }
        }

        /// <summary>
        /// Cancels the close while either worker is busy, after telling the user why.
        /// </summary>
        private void frmBI4CloudConnectorExtractCompanies_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Whilst Extract do not allow user to exit the application.
            if (extractBW.IsBusy || extractCompaniesBW.IsBusy)
            {
                DisplayCancelApplicationClosingMessage(Properties.Resources.CloseApplication_ExtractCompanyFileMessage);
                // Setting Cancel keeps the window open; the user can close it once the worker has
                // finished.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Shown as an Information box, marshalled to the UI thread when needed.
        /// </summary>
        private void DisplayCancelApplicationClosingMessage(string reason)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new ApplicationClosingCancelledDelegate(DisplayCancelApplicationClosingMessage), reason);
            }
            else
            {
                MessageBox.Show(reason, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Empties the status text of every row before an Extract All run, so results from earlier
        /// runs do not mix with this one.
        /// </summary>
        private void ClearCompanyExtractStatus()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new ClearCompanyExtractStatusDelegate(ClearCompanyExtractStatus));
            }
            else
            {
                // Walks the actual rows, not CompanySlots, and clears each row's status inlines
                // directly.
                for (int i = 0; i < spCompanies.Children.Count; i++)
                {
                    var control = spCompanies.Children[i] as ucCompanyExtract;
                    control.tbExtractStatus.Inlines.Clear();
                }
            }
        }

        /// <summary>
        /// Builds the Extract All queue on the UI thread, then starts extractCompaniesBW. Rows are
        /// taken in slot order. Rows with no company and MYOB_AR2012 rows are skipped silently.
        /// MYOB_STD rows whose file, login, driver or connection check fails are skipped with a
        /// message. The worker is started even when nothing qualifies.
        /// </summary>
        private void btnExtractAllCompanies_Click(object sender, RoutedEventArgs e)
        {
            ComLibs.ComLibs.FailureReason failureReason = ComLibs.ComLibs.FailureReason.None;
            string failureMessage = null;
            ComLibs.ComLibs comLibs = InitialiseComLibs();

            // All controls stay disabled from here until extractCompaniesBW_RunWorkerCompleted,
            // including the time spent in the message boxes and login dialogs of the loop below.
            EnableDisableExtractAllCompanies(false);
            EnableDisableCompanySlots(false);

            // The queue is rebuilt from scratch on each click, so companies from a previous run
            // are not repeated.
            extractCompanies.Clear();

            ClearCompanyExtractStatus();

            // The loop bound is the slot count, while rows are read from the panel at the same
            // index.
            for (int i = 0; i < CompanySlots.Count; i++)
            {
                if (((spCompanies.Children[i] as ucCompanyExtract).Company != null))
                {
                    CompanyDefinition company = (spCompanies.Children[i] as ucCompanyExtract).Company;

                    //No longer allow extract for AR2012.
                    if (company.DBType.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // AR2012 companies are left out of the queue with no message.
                        continue;
                    }
                    else
                    {
                        if (company.DBType.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //Check whether the file exists.
                            if (!File.Exists(company.AccountingPath))
                            {
                                // A missing company file shows its path and skips only this
                                // company; the remaining rows are still checked.
                                MessageBox.Show(string.Format(Properties.Resources.CompanyFileNotFound, company.AccountingPath), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
                                continue;
                            }


                            // Same login check as the single-row path, with a blank user name
                            // falling back to the default administrator name.
                            if (!comLibs.CanLogInMYOBFile(company.AccountingPath,
                                                                string.IsNullOrEmpty(company.AccountingUserName)
                                                                    ? Properties.Settings.Default.DefaultMYOBAdministratorUserName
                                                                    : company.AccountingUserName,
                                                               company.AccountingPassword,
                                                               company.AccountingType,
                                                               ref failureReason, ref failureMessage))
                            {
                                // An accepted password is stored on the company and processing
                                // falls through to queueing it; a cancelled dialog skips this
                                // company.
                                if (failureReason == ComLibs.ComLibs.FailureReason.InvalidLogin)
                                {

                                    MYOBLogin myobLogin = new MYOBLogin(company.AccountingType, 
                                                                        company.AccountingPath, 
                                                                        string.IsNullOrEmpty(company.AccountingUserName) ? 
                                                                                    Properties.Settings.Default.DefaultMYOBAdministratorUserName : 
                                                                                    company.AccountingUserName,
                                                                        company.CompanyName, false, 
                                                                        "http://localhost:8080/AccountRight");
                                    myobLogin.Owner = this;
                                    bool? dialogResult = myobLogin.ShowDialog();
                                    // Only an explicit true from ShowDialog counts as accepted.
                                    if (dialogResult != null && Convert.ToBoolean(dialogResult))
                                    {
                                        company.AccountingPassword = myobLogin.Password;
                                    }
                                    else
                                    {
                                        MessageBox.Show(Properties.Resources.CancelEnterMYOBCredentialsMessageExtract, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
                                        continue;
                                    }
                                }

                                // Driver and connection failures each skip only the current
                                // company.
                                if (failureReason == ComLibs.ComLibs.FailureReason.InvalidODBCDriver)
                                {
                                    MessageBox.Show(string.Format(Properties.Resources.NoCompatibleODBCDriverInstalledExtractAll, company.CompanyName), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
                                    continue;

                                }

                                if (failureReason == ComLibs.ComLibs.FailureReason.CannotConnect)
                                {
                                    MessageBox.Show(failureMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
                                    continue;
                                }
                            }
                        }

                        // Every queued company gets its template path set here on the UI thread,
                        // before the worker starts.
                        company.AccountingIRDBExportTemplate = Path.Combine(ApplicationPath, "irdbTemplates", comLibs.GetIRDBtemplateName(Organisation, company));

                        // ArrayIndex ties the queued company back to its row, so status updates
                        // during the run reach the right row.
                        CompanyDetail companyDetail = new CompanyDetail();
                        companyDetail.ArrayIndex = i;
                        companyDetail.Company = company;
                        companyDetail.IsNewCompany = false;
                        companyDetail.StatusDisplay = (spCompanies.Children[i] as ucCompanyExtract).tbExtractStatus;
                        // SelectedCompanyDetail ends the loop pointing at the last queued company;
                        // the worker resets it per company before each extract.
                        SelectedCompanyDetail = companyDetail;
                        extractCompanies.Add(SelectedCompanyDetail);
                    }
                }
            }

            //Call the background worker to process.
            extractCompaniesBW.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread. It reads the tuning values once for the whole run, then
        /// extracts each queued company in order, one at a time, each with a new Extract. Any
        /// exception ends the loop, so later companies are not extracted, and the exception reaches
        /// the completion handler as e.Error.
        /// </summary>
        private void extractCompaniesBW_DoWork(object sender, DoWorkEventArgs e)
        {
            string message = null;
            string APIValue = null;
            // Same defaults and parsing as the single-row worker; a non-numeric APIMaxRecords
            // entry throws and ends the whole run.
            List<int> APIMaxRecordsCount = new List<int> { 1000, 800, 600, 400, 200, 100, 50, 25 };
            int APITimeout = 100;
            int MaxRetryCount = 5;

            ComLibs.ComLibs comLibs = InitialiseComLibs();

            APIValue = comLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APIMaxRecords");
            if (!String.IsNullOrEmpty(APIValue))
            {
                APIMaxRecordsCount = new List<int> { };
                foreach (string count in APIValue.Split(','))
                {
                    APIMaxRecordsCount.Add(Convert.ToInt32(count));
                }
            }

            APIValue = comLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APITimeout");
            if (!String.IsNullOrEmpty(APIValue))
            {
                if (int.TryParse(APIValue, out int testValue))
                {
                    APITimeout = testValue;
                }
                else
                {
                    APITimeout = 100;
                }
            }

            APIValue = comLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "MaxRetryCount");
            if (!String.IsNullOrEmpty(APIValue))
            {
                if (int.TryParse(APIValue, out int testValue))
                {
                    MaxRetryCount = testValue;
                }
                else
                {
                    MaxRetryCount = 5;
                }
            }

            // Companies are processed strictly one after another; DoExtract blocks until each
            // finishes.
            foreach (CompanyDetail company in extractCompanies)
            {
                // Must be set before DoExtract so the status and timer output for this company
                // goes to its own row.
                SelectedCompanyDetail = company;
                // A new Extract per company means the handlers attached below belong only to this
                // company's run.
                Extract extractToProcess = InitialiseExtract(IRCloudUserName, APIKey, Organisation, company.Company, LogDirectory);
                extractToProcess.DisplayApplicationStatus += extract_DisplayApplicationStatus;
                extractToProcess.DisplayExtractStatus += extract_DisplayExtractStatus;
                extractToProcess.ExtractComplete += extract_ExtractComplete;
                extractToProcess.ExtractEndTime += extract_ExtractEndTime;
                extractToProcess.ExtractStatus += extract_ExtractStatus;
                extractToProcess.InExtract += extract_InExtract;
                extractToProcess.InUpload += extract_InUpload;
                extractToProcess.UploadEndTime += extract_UploadEndTime;
                extractToProcess.UploadStartTime += extract_UploadStartTime;

                ExtractStartTime = DateTime.Now;
                // Removing then adding keeps a single Tick subscription even though this runs once
                // per company.
                ExtractTimer.Tick -= ExtractTimer_Tick;
                ExtractTimer.Tick += ExtractTimer_Tick;
                ExtractTimer.Interval = new TimeSpan(0, 0, Properties.Settings.Default.TimerTickInterval);
                ExtractTimer.Start();

                // The same message variable is passed by ref to every company's extract.
                extractToProcess.DoExtract(Convert.ToInt32(company.Company.CompanyID), ExtractStartTime, ref message, true, string.Format("{0} NOPROMPT", company.Company.CompanyCountry), false, null, false, APIMaxRecordsCount, APITimeout, MaxRetryCount);
                // Stop and show the company's result after each company so the next company's
                // timer starts from its own ExtractStartTime.
                ExtractTimer.Stop();
                // Gives the finished row its final status: empty when ExtractStatus was reported
                // true, otherwise "CLEAR".
                DisplayExtractStatusInformation(ExtractStatus ? string.Empty : "CLEAR");
            }
        }

        private void extractCompaniesBW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A second stop covers a run that ended by exception before the loop could stop the
            // timer.
            ExtractTimer.Stop();

            // An error ends the run and is shown instead of a completion message. The count-based
            // message is used only for more than one company. Zero or one shows the plain
            // completion message.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            else if (extractCompanies.Count > 1)
            {
                 MessageBox.Show(string.Format(Properties.Resources.ExtractAllCompaniesCompletedMessage, extractCompanies.Count), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                 MessageBox.Show(Properties.Resources.ExtractCompaniesCompletedMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
            }

            // MessageBox.Show is modal, so the controls are re-enabled only after the user
            // dismisses the completion or error box.
            EnableDisableExtractAllCompanies(true);
            EnableDisableCompanySlots(true);
        }

        /// <summary>
        /// Opens the parent site in a browser: the Dev URL when Globals.DevServerMode is set,
        /// otherwise the production one. Any failure, including a failed fallback, is logged to the
        /// application log and reported with a message.
        /// </summary>
        private void btnGotoIR_Click(object sender, RoutedEventArgs e)
        {
            ComLibs.ComLibs comLibs = InitialiseComLibs();

            try
            {
                // Disposing the Process object does not close the browser it started.
                using (Process goToIR = new Process())
                {
                    string url = Globals.DevServerMode ?
                        Properties.Settings.Default.DevBIForMYOBParentURL :
                        Properties.Settings.Default.BIForMYOBParentURL;

                    goToIR.StartInfo.FileName = url;

                    try
                    {
                        // The first attempt starts the URL itself as the process file name.
                        goToIR.Start();
                    }
                    catch (Exception)
                    {
                        // If that fails, the same URL is passed as an argument to "IExplore.exe";
                        // an exception from this second start reaches the outer catch.
                        ProcessStartInfo goToIRBrowser = new ProcessStartInfo("IExplore.exe", url);
                        goToIR.StartInfo = goToIRBrowser;
                        goToIR.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                //Log the error.
                comLibs.WriteApplicationLogEntry(LogDirectory, ex.Message);
                // Shown after the exception message has been written to the log directory.
                MessageBox.Show(Properties.Resources.CannotOpenBrowserMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }
    }
}
