using ComLibs;
using Extract = ETLLib;
using Hardcodet.Wpf.TaskbarNotification;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace IXLAVO
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Delegates
        /// <summary>
        /// Each delegate matches the signature of one display method in the Form Display region.
        /// That method wraps itself in its delegate to re-enter on the UI thread through
        /// Dispatcher.Invoke, so these types exist only for that self-call.
        /// </summary>
        private delegate void ApplicationClosingCancelledDelegate(string message);
        private delegate void ClearExtractStatusInformationDelegate();
        private delegate void DisplayAdvancedOptionsDelegate(bool visible);
        private delegate void DisplayApplicationStatusInformationDelegate(string message, bool bold = false);
        private delegate void DisplayCompanyDetailsDelegate(string collectionID, string accountingFilePath, string payrollFilePath, string companyName);
        private delegate void DisplayExtractCompleteInformationDelegate(TimeSpan extractTime, TimeSpan syncTime);
        private delegate void DisplayExtractStatusInformationDelegate(string ts);
        private delegate void DisplayMessageBoxDelegate(MessageBoxData messageBoxData);
        private delegate void DisplayOrganisationDetailsDelegate(OrganisationDefinition organisation);
        private delegate void DisplaySyncStatusInformationDelegate(string ts);
        private delegate void EnableDisableEditDelegate(bool enabled);
        private delegate void PopulateMYOBSTDProductsDelegate(Collection collection);
        private delegate void SetMYOBSTDProductDelegate(int i);
        private delegate void SetMYOBSTDProductEnabledDelegate(bool enabled);
        #endregion

        #region Background worker events  
        /// <summary>
        /// Three workers move the slow server work off the UI thread. loginBW runs once after the
        /// login dialog, companyBW saves the company record, and extractBW runs the extract when
        /// that save succeeds. Their DoWork and completion handlers are attached in the Loaded
        /// handler, so none may start before it. Their IsBusy flags are what the closing and
        /// advanced-options handlers test to refuse those actions during a run.
        /// </summary>
        readonly BackgroundWorker loginBW = new BackgroundWorker();
        readonly BackgroundWorker companyBW = new BackgroundWorker();
        readonly BackgroundWorker extractBW = new BackgroundWorker();
        #endregion

        #region Properties
        /// <summary>
        /// One entry per company slot, each saying whether the slot is used, whether it holds a
        /// desktop file, its slot number and its company. It is built empty from
        /// Organisation.NumberCompanies or replaced by the list GetCompanySlotInformation returns,
        /// and it is handed to the AdvancedOptions and ExtractCompanies windows.
        /// </summary>
        private List<CompanySlotInformation> CompanySlots { get; set; }

        /// <summary>
        /// Product collections from the server: the advanced list when AdvancedDB is true,
        /// otherwise the standard list for the organisation's country. In the window the same items
        /// also fill cboMYOBSTDProducts, and the list is passed on to the other windows.
        /// </summary>
        private List<Collection> MYOBSTDCollections { get; set; }

        /// <summary>
        /// All INI, data-directory and template paths in this class are combined with this base
        /// directory, so they do not depend on the process's current directory.
        /// </summary>
        private string ApplicationPath { get { return System.AppDomain.CurrentDomain.BaseDirectory; } }

        /// <summary>
        /// The product currently selected, set by the combo selection handler and by
        /// DisplayCompanyDetails. Its Locale ("MYOB_STD", "MYOB_PAY", "MYOB_AR2012" or another
        /// value) and its Version ("SQLServer" or not) decide how the path is entered, checked and
        /// stored. Several handlers read these members directly, so they expect a product to be
        /// selected first.
        /// </summary>
        private Collection MYOBCollection { get; set; }

        /// <summary>
        /// The company record being prepared for upload. It is taken from a slot's Clone or created
        /// new in loginBW_DoWork, completed by btnDataExtract_Click, and then read by SaveCompany
        /// and the extract worker.
        /// </summary>
        private CompanyDefinition Company { get; set; }

        private List<string> MYOBDrivers { get; set; }

        /// <summary>
        /// Driver name that GetCompanyName reported as able to open the chosen file. It becomes
        /// Company.AccountingType for "MYOB_STD" companies and is reset to null when the lookup
        /// fails.
        /// </summary>
        private string MYOBDriver { get; set; }

        /// <summary>
        /// The full path or identifier actually used for the extract. The text box may show a
        /// shortened path (standard files) or nothing at all ("MYOB_AR2012"), so the checks and
        /// Company.AccountingPath read this field instead of the text for those cases.
        /// </summary>
        private string AccountingCompanyFilePath { get; set; } = null;

        private string AccountingPassword { get; set; }

        /// <summary>
        /// The data, log and sync folders built by CreateDirectories. Every log write passes this
        /// object, so each entry point calls CreateDirectories before its first logged step.
        /// </summary>
        public ETL_LogDirectory LogDirectory { get; set; }

        private OrganisationDefinition Organisation { get; set; }

        /// <summary>
        /// Login name. Together with APIKey and OrgSerialKey it is first taken from the login
        /// dialog or the fingerprint and then overwritten by CanLogIn on a successful check; every
        /// secured web client in this class is built from these three fields.
        /// </summary>
        private string IRCloudUserName { get; set; }

        /// <summary>
        /// Chooses between ending the process and only closing this window on login failure, after
        /// the ExtractCompanies window and when the window closes.
        /// </summary>
        public bool Silent { get; set; }

        private bool IsAdminUser { get; set; }

        /// <summary>
        /// The four times below are set by the Extract events and subtracted in
        /// DisplayExtractStatusInformation. Convert.ToDateTime turns a null boxed value into
        /// DateTime.MinValue, so a missing time gives a span measured from that minimum date.
        /// </summary>
        private DateTime? ExtractStartTime { get; set; }

        private DateTime? ExtractEndTime { get; set; }

        private DateTime? UploadStartTime { get; set; }

        private DateTime? UploadEndTime { get; set; }

        /// <summary>
        /// True only while SaveCompany runs. While it is set, DisplayExtractStatusInformation
        /// ignores its argument and shows the record-sync message instead of the timings.
        /// </summary>
        private bool UpdatingCompanyRecord { get; set; } = false;

        /// <summary>
        /// InExtract and InUpload choose what ExtractTimer_Tick measures and which parts
        /// DisplayExtractStatusInformation writes. Both are set only by the Extract event handlers.
        /// </summary>
        private bool InExtract { get; set; } = false;

        private bool InUpload { get; set; } = false;

        /// <summary>
        /// ExtractComplete adds the final summary to the status line. ExtractStatus decides in
        /// ExtractCompleted whether that summary stays or the line is cleared.
        /// </summary>
        private bool ExtractComplete { get; set; } = false;

        private bool ExtractStatus { get; set; } = false;

        /// <summary>
        /// Set to false in the Loaded handler and raised to true only when Organisation.AdvancedDB
        /// holds true. When true, every driver with a matching prefix is listed and the advanced
        /// product list is requested instead of the standard one.
        /// </summary>
        private bool AdvancedDB { get; set; }

        /// <summary>
        /// When true the advanced product request is sent without a country code, so the server is
        /// not asked to filter by country.
        /// </summary>
        private bool DisplayAllProducts { get; set; }

        /// <summary>
        /// Set by SilentSync when a taskbar icon is passed in; e_DisplayApplicationStatus shows
        /// balloon tips only when it is not null.
        /// </summary>
        private TaskbarIcon TaskbarIcon { get; set; }

        private string APIKey { get; set; }

        private string OrgSerialKey { get; set; }

        /// <summary>
        /// Created with the window, so it ticks on the UI thread. extractBW_DoWork starts it and
        /// ExtractCompleted stops it.
        /// </summary>
        private DispatcherTimer ExtractTimer { get; } = new DispatcherTimer();
        #endregion

        #region Constructor
        /// <summary>
        /// The silent flag is stored before InitializeComponent so that the Loaded handler and the
        /// close paths see the value the caller passed.
        /// </summary>
        public MainWindow(bool silent = false)
        {
            Silent = silent;
            InitializeComponent();
        }
        #endregion

        #region Initialisation functions
        /// <summary>
        /// Builds a new ComLibs helper from settings and resources on every call, and nothing is
        /// cached between calls. That is why each method that reads the INI file, writes a log or
        /// checks a file begins by calling this.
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
        /// Reads the API base URI from the INI file, falling back to the ARLBaseURI setting when
        /// the key is missing or empty, and returns a new Extract for one company run. The caller
        /// must attach the event handlers to each new instance, since nothing here subscribes them.
        /// </summary>
        private Extract.Extract InitialiseExtract(string userName, string apiKey, OrganisationDefinition organisation, CompanyDefinition company, ETL_LogDirectory log)
        {
            string strAPIBaseURI;
            ComLibs.ComLibs clComLibs;

            clComLibs = InitialiseComLibs();

            // Read the API base URI
            strAPIBaseURI = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APIBaseURI");

            // See if a value has been written to the INI file
            if (string.IsNullOrEmpty(strAPIBaseURI))
            {
                // Set the default
                strAPIBaseURI = Properties.Settings.Default.ARLBaseURI;
            }

            // The URI found above is the last constructor argument, and the organisation, company
            // and log objects passed in are the ones the extract will use. All other arguments
            // come from settings and resources.
            return new Extract.Extract(Assembly.GetExecutingAssembly().GetName().Name, Properties.Resources.ApplicationName, userName, apiKey, organisation, company, log, Properties.Settings.Default.BIForMYOBWSURL, Properties.Settings.Default.UploadFileWSURL, Properties.Settings.Default.MYOBProviderModel, Properties.Settings.Default.MYOBConnectionString, Properties.Settings.Default.MYOBConnectionStringNoPrompt, Properties.Settings.Default.MYOBODBCDriverSignature, Properties.Settings.Default.IRDBImportConnectionString, Properties.Settings.Default.IRDBTemplate, Properties.Settings.Default.AdvancedIRDBTemplate, Properties.Settings.Default.BIForMYOBParentURL, Properties.Settings.Default.Force32BitLoad, Properties.Settings.Default.SQLServer_SchemaDB, Properties.Settings.Default.CustomSQLTemplate, Properties.Settings.Default.CopyDB, Properties.Settings.Default.CompressExtract, Properties.Settings.Default.PasswordProtectExtract, Properties.Settings.Default.MYOBInvalidODBCDriverMessage, Properties.Settings.Default.MYOBInvalidLoginDriverMessage, Properties.Resources.CannotCreateDirectoryMessage, Properties.Resources.CannotDownloadExtractTemplateMessage, Properties.Resources.InvalidCompanyFileConnection, Properties.Resources.CannotCopyFileError, Properties.Resources.CannotDeleteFileMessage, Properties.Resources.CannotMoveFileMessage, Properties.Resources.CompanyFileNotFound, Properties.Resources.CopyAccountingDB, Properties.Resources.ExtractingDataMessage, Properties.Resources.InvalidCompanyFile, Properties.Resources.InvalidPayrollFile, Properties.Resources.NoCompanyFileDataDownloaded, Properties.Resources.NoCompanyFilesFound, Properties.Resources.SilentCompanyExtractComplete, Properties.Resources.SilentExtractComplete, Properties.Resources.SilentStartingCompanyExtract, Properties.Resources.UploadingExtractMessage, Properties.Resources.VerifyingUploadMessage, Properties.Resources.SchedulePostProcessingMessage, Properties.Resources.InvalidCountryMessage, Properties.Settings.Default.BetaVersion, Properties.Settings.Default.DevBIForMYOBWSURL, Properties.Settings.Default.DevUploadFileWSURL, Properties.Settings.Default.DevBIForMYOBParentURL, Globals.DevServerMode, Globals.CountrySubstitutions, Properties.Settings.Default.SettingsINIFile, Properties.Resources.ApplicationName, null, Properties.Settings.Default.LowPriorityImport, strAPIBaseURI);
        }
        #endregion

        #region Form Display functions
        /// <summary>
        /// Shows the greeting line. For example, contact "A", organisation "B" and ID "42" give
        /// "Welcome, A - B (42)".
        /// </summary>
        private void DisplayOrganisationDetails(OrganisationDefinition organisation)
        {
            // Each method in this region follows the same pattern. Called from a worker or watcher
            // thread, it runs itself again on the UI thread through a blocking Dispatcher.Invoke
            // and then takes the else branch, so the caller waits until the control is updated.
            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new DisplayOrganisationDetailsDelegate(DisplayOrganisationDetails), new object[] { organisation }); // Call itself     
            }
            else
            {
                lblOrganisationID.Content = string.Format("Welcome, {0} - {1} ({2})", organisation.OrganisationContactName, organisation.OrganisationName, organisation.OrganisationID);
            }
        }

        /// <summary>
        /// Selects the listed product whose CollectionID matches, then fills the path and name
        /// boxes in the way that product's type requires. loginBW_DoWork calls it for the single
        /// desktop company found on the server.
        /// </summary>
        private void DisplayCompanyDetails(string collectionID, string accountingFilePath, string payrollFilePath, string companyName)
        {
            ComLibs.ComLibs clComLibs;

            clComLibs = InitialiseComLibs();

            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new DisplayCompanyDetailsDelegate(DisplayCompanyDetails), new object[] { collectionID, accountingFilePath, payrollFilePath, companyName }); // Call itself     
            }
            else
            {
                // Locate the correct product
                foreach (Collection cItem in cboMYOBSTDProducts.Items)
                {
                    // Is this the Collection item we are looking for?  
                    if (cItem.CollectionID.Equals(collectionID))
                    {
                        // Select this item
                        MYOBCollection = cItem;
                        // Setting SelectedItem raises the selection handler. That handler sets
                        // MYOBCollection again and, for "SQLServer" products, clears both boxes.
                        // The boxes are filled below, after that has happened, so they keep the
                        // values passed in.
                        cboMYOBSTDProducts.SelectedItem = cItem;
                        break;
                    }
                }

                // MYOBCollection is only replaced when a product with the same CollectionID is
                // listed. Otherwise the previous selection decides how the path is shown. With no
                // selection the path and name stay empty until a product is chosen, as their
                // TextChanged handlers read MYOBCollection.
                if (MYOBCollection == null)
                {
                    return;
                }

                // Three display rules: a "SQLServer" connection string is shown as it is; a
                // "MYOB_AR2012" path is kept only in AccountingCompanyFilePath with an empty box;
                // any other path is shortened by ShortenFilePath for display.
                if (MYOBCollection.Version.Equals("SQLServer", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Display the company file path
                    txtAccountingFilePath.Text = accountingFilePath;
                }
                else
                {
                    if (MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Reassign the path
                        AccountingCompanyFilePath = accountingFilePath;

                        // Clear the display version for the user
                        txtAccountingFilePath.Text = string.Empty;
                    }
                    else
                    {
                        // Display the shortened company file path
                        txtAccountingFilePath.Text = clComLibs.ShortenFilePath(accountingFilePath);
                    }
                }

                // Display the company name
                txtCompanyName.Text = companyName;
            }
        }

        /// <summary>
        /// Empties the extract status line, for example after a new file is chosen.
        /// </summary>
        private void ClearExtractStatusInformation()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new ClearExtractStatusInformationDelegate(ClearExtractStatusInformation), new object[] { }); // Call itself               
            }
            else
            {
                tbExtractStatus.Text = string.Empty;
            }
        }

        /// <summary>
        /// Assigning an empty Text removes the earlier inlines, so the line always holds exactly
        /// one run: bold when bold is true, normal otherwise.
        /// </summary>
        private void DisplayApplicationStatusInformation(string message, bool bold = false)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new DisplayApplicationStatusInformationDelegate(DisplayApplicationStatusInformation), new object[] { message, bold }); // Call itself               
            }
            else
            {
                tbApplicationStatus.Text = string.Empty;

                switch (bold)
                {
                    case true:
                        // Write an Extract start message
                        tbApplicationStatus.Inlines.Add(new Run(message) { FontWeight = FontWeights.Bold });
                        break;

                    default:
                        // Write an Extract start message
                        tbApplicationStatus.Inlines.Add(new Run(message) { FontStyle = FontStyles.Normal });
                        break;
                }
            }
        }

        /// <summary>
        /// Adds one product to the combo box. loginBW_DoWork calls it once per item from its worker
        /// thread.
        /// </summary>
        private void PopulateMYOBSTDProduct(Collection collection)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new PopulateMYOBSTDProductsDelegate(PopulateMYOBSTDProduct), new object[] { collection }); // Call itself 
            }
            else
            {
                cboMYOBSTDProducts.Items.Add(collection);
            }
        }

        /// <summary>
        /// Uses IsHitTestVisible rather than IsEnabled, so the combo box keeps its normal look
        /// while ignoring mouse input.
        /// </summary>
        private void SetMYOBSTDProductEnabled(bool enabled)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new SetMYOBSTDProductEnabledDelegate(SetMYOBSTDProductEnabled), new object[] { enabled }); // Call itself               
            }
            else
            {
                cboMYOBSTDProducts.IsHitTestVisible = enabled;
            }
        }

        /// <summary>
        /// Toggles only the extract button. iniWatcher_Changed calls it from the watcher thread
        /// when the INI "Sync" key changes.
        /// </summary>
        private void EnableDisableCompanyEdit(bool enabled)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new EnableDisableEditDelegate(EnableDisableCompanyEdit), new object[] { enabled }); // Call itself             
            }
            else
            {
                btnDataExtract.IsEnabled = enabled;
            }
        }

        /// <summary>
        /// Changing SelectedIndex raises the selection handler, which sets MYOBCollection and lays
        /// out the path and name rows for that product.
        /// </summary>
        private void SetMYOBSTDProduct(int i)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new SetMYOBSTDProductDelegate(SetMYOBSTDProduct), new object[] { i }); // Call itself  
            }
            else
            {
                cboMYOBSTDProducts.SelectedIndex = i;
            }
        }

        /// <summary>
        /// Rebuilds the status line on each call. "CLEAR" in any case only empties it. Otherwise
        /// the line is "[ HH:mm " (the extract start time), then the parts chosen by
        /// UpdatingCompanyRecord, InExtract, InUpload and ExtractComplete, then " ]". The argument
        /// is the live duration shown for the extract or the sync.
        /// </summary>
        private void DisplayExtractStatusInformation(string duration)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new DisplayExtractStatusInformationDelegate(DisplayExtractStatusInformation), new object[] { duration }); // Call itself                
            }
            else
            {
                // Clear
                tbExtractStatus.Text = string.Empty;

                // Clear request?
                if (duration.Equals("CLEAR", StringComparison.CurrentCultureIgnoreCase))
                {
                    return;
                }
                
                // Are we updating the record?
                if (UpdatingCompanyRecord)
                {
                    // Write the updating message
                    tbExtractStatus.Inlines.Add(Properties.Resources.SyncCompanyDefinitionsRecord);
                }
                else
                {
                    // Write an Extract start time
                    tbExtractStatus.Inlines.Add(string.Format("[ {0:HH:mm} ", ExtractStartTime));

                    // Are we in an extract?
                    if (InExtract)
                    {
                        // Write an Extract start message
                        tbExtractStatus.Inlines.Add(new Run(string.Format(" Extract {0}", duration)) { FontStyle = FontStyles.Italic });
                    }

                    if (InUpload)
                    {
                        // Calculate the difference between start and end times
                        TimeSpan extractTime = new TimeSpan();
                        // Extract time is the recorded end minus the start. For example, a start
                        // of 10:00:00 and an end of 10:12:30 give " Extract 00h12m30s," ahead of
                        // the live sync time.
                        extractTime = Convert.ToDateTime(ExtractEndTime).Subtract(Convert.ToDateTime(ExtractStartTime));
                        
                        // Write the results
                        tbExtractStatus.Inlines.Add(string.Format(" Extract {0:00}h{1:00}m{2:00}s,", extractTime.Hours, extractTime.Minutes, extractTime.Seconds));

                        // Write the duration
                        tbExtractStatus.Inlines.Add(new Run(string.Format(" Sync {0}", duration)) { FontStyle = FontStyles.Italic });
                    }

                    // Example: extract 10:00:00 to 10:12:30 and upload 10:13:00 to 10:18:05 give "
                    // Extract 00h12m30s, Sync 5m05s, Done 00h18m05s at" followed by the current
                    // time. The total runs from the extract start to the upload end, so it
                    // includes the gap between the two phases.
                    if (ExtractComplete)
                    {
                        // Calculate the elapsed time
                        TimeSpan extractTime = new TimeSpan();
                        TimeSpan syncTime = new TimeSpan();
                        TimeSpan totalTime = new TimeSpan();
                        
                        extractTime = Convert.ToDateTime(ExtractEndTime).Subtract(Convert.ToDateTime(ExtractStartTime));
                        syncTime = Convert.ToDateTime(UploadEndTime).Subtract(Convert.ToDateTime(UploadStartTime));
                        totalTime = Convert.ToDateTime(UploadEndTime).Subtract(Convert.ToDateTime(ExtractStartTime));
                        // Only the Hours, Minutes and Seconds fields are shown, so a span over a
                        // day loses whole days. Sync shows whole minutes and seconds, e.g. a 1h05m
                        // upload reads 65m00s.
                        tbExtractStatus.Inlines.Add(string.Format(" Extract {0:00}h{1:00}m{2:00}s, Sync {3:#0}m{4:00}s, Done {5:00}h{6:00}m{7:00}s at {8:HH:mm}", extractTime.Hours, extractTime.Minutes, extractTime.Seconds, (int)syncTime.TotalMinutes, syncTime.Seconds, totalTime.Hours, totalTime.Minutes, totalTime.Seconds, DateTime.Now));
                    }

                    // Write an Extract start time
                    tbExtractStatus.Inlines.Add(" ]");
                }
            }
        }

        /// <summary>
        /// Explains with an information box why the window will not close or why advanced options
        /// cannot open during a run.
        /// </summary>
        private void DisplayCancelApplicationClosingMessage(string reason)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new ApplicationClosingCancelledDelegate(DisplayCancelApplicationClosingMessage), new object[] { reason }); // Call itself    
            }
            else
            {
                MessageBox.Show(reason, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void DisplayAdvancedOptions(bool visible)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new DisplayAdvancedOptionsDelegate(DisplayAdvancedOptions), new object[] { visible }); // Call itself
            }
            else
            {
                if (visible)
                {
                    lblAdvancedOptions.Visibility = Visibility.Visible;
                }
                else
                {
                    lblAdvancedOptions.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Topmost is raised only while the modal box is open, so the box appears above other
        /// windows. MessageBox.Show blocks until it is dismissed, and a worker that called through
        /// Dispatcher.Invoke waits for the same time.
        /// </summary>
        private void DisplayMessageBox(MessageBoxData messageBoxData)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new DisplayMessageBoxDelegate(DisplayMessageBox), new object[] { messageBoxData }); // Call itself    
            }
            else
            {
                // Ensure dialog is on top
                this.Topmost = true;
                MessageBox.Show(messageBoxData.Message, Properties.Resources.ApplicationName, messageBoxData.Button, messageBoxData.Image);
                this.Topmost = false;
            }
        }
        #endregion

        #region Event functions
        /// <summary>
        /// Startup order matters. The handler sets defaults, attaches the worker handlers, and
        /// creates the directories so logging has its folders. It then locks the edit controls
        /// until the login worker decides the mode, shows the login dialog, stores the credentials
        /// and starts loginBW.
        /// </summary>
        private void frmBI4CloudConnector_Loaded(object sender, RoutedEventArgs e)
        {
            Version appVersion;
            ComLibs.ComLibs clComLibs;

            // Initialise variables
            AdvancedDB = false;
            DisplayAllProducts = false;
            MYOBDrivers = new List<string>();

            // Get the current assembly version
            appVersion = Assembly.GetExecutingAssembly().GetName().Version;
            clComLibs = InitialiseComLibs();

            // Display version information for the user
            lblApplicationVersion.Content = "Version: " + string.Format("{0} {1}", appVersion.ToString(), Properties.Settings.Default.BetaVersion ? " (Beta)" : string.Empty);

            // Login to the application
            loginBW.DoWork += new DoWorkEventHandler(loginBW_DoWork);
            // When loginBW finishes, bw_RunWorkerCompleted runs on the UI thread; it checks the
            // version and decides whether this window, AdvancedOptions or ExtractCompanies is
            // used.
            loginBW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);

            companyBW.DoWork += new DoWorkEventHandler(companyBW_DoWork);
            companyBW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(companyBW_RunWorkerCompleted);

            extractBW.DoWork += new DoWorkEventHandler(extractBW_DoWork);
            extractBW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(extractBW_RunWorkerCompleted);

            // Initialise directories
            CreateDirectories();

            // The path box is normally empty at this point, so extracting and opening the site
            // stay unavailable until a file or connection is set.
            if (string.IsNullOrEmpty(txtAccountingFilePath.Text))
            {
                btnDataExtract.IsEnabled = false;
                btnGotoIR.IsEnabled = false;
            }

            btnAccountingFilePath.IsEnabled = false;
            txtCompanyName.IsEnabled = false;
            lblAdvancedOptions.IsEnabled = false;

            Login loginDialog = new Login();
            loginDialog.Owner = this;
            bool? loginDialogResult = loginDialog.ShowDialog();
            // ShowDialog returns null or false when the dialog is cancelled or closed, and both
            // count as a failed login. In interactive mode the process exits with code -1; in
            // silent mode only this window closes and the handler returns before starting any
            // worker.
            if (!loginDialogResult.HasValue || !(bool)loginDialogResult)
            {
                if (!Silent)
                {
                    MessageBox.Show("You have failed to login to the application.\n\nApplication will now exit.", Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    Environment.Exit(-1);
                }
                else
                {
                    MessageBox.Show("You have failed to login to the application.\n\nApplication will now exit.", Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    this.Close();
                    return;
                }
            }

            // These values are checked again by CanLogIn in loginBW_DoWork, which overwrites them
            // only when the server accepts them.
            APIKey = loginDialog.APIKey;
            OrgSerialKey = loginDialog.OrgSerialKey;
            IRCloudUserName = loginDialog.BICloudUserName;
            IsAdminUser = loginDialog.IsAdmin;

            // If the user is an admin, write the 
            // startup file which contains the fingerprint to allow
            // off-line polling to function
            if (IsAdminUser)
            {
                // Only admin logins store the compressed fingerprint. AuthFileExists, ReadSyncFile
                // and the headless entry points rely on it later to log in without the dialog.
                WriteSyncFile(OrgSerialKey, IRCloudUserName, APIKey);
            }

            // Write to the log
            clComLibs.WriteApplicationLogEntry(LogDirectory, $"Logged in as {IRCloudUserName}");
            // From here the organisation, product and slot downloads run on the worker thread. Any
            // failure there shows a message and exits the process.
            loginBW.RunWorkerAsync();
        }

        /// <summary>
        /// Runs SaveCompany on the worker thread and packs its outcome, with the server company ID
        /// on success, into a SaveCompanyResult for the completion handler.
        /// </summary>
        private void companyBW_DoWork(object sender, DoWorkEventArgs e)
        {
            int? irCompanyID = null;
            SaveCompanyResult saveResult = new SaveCompanyResult();

            // Display advice to user
            DisplayApplicationStatusInformation(Properties.Resources.SyncCompanyDefinitionsRecordMessage);

            // Connect to the API and upload synchronisation token
            if (SaveCompany(ref irCompanyID))
            {
                saveResult.Status = true;
                saveResult.IRCompanyID = irCompanyID;
            }
            else
            {
                saveResult.Status = false;
                saveResult.IRCompanyID = null;
            }

            // Return the result
            e.Result = saveResult;
        }

        /// <summary>
        /// Runs on the UI thread. If there is no result object, the freshly built SaveCompanyResult
        /// is used in its place.
        /// </summary>
        private void companyBW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SaveCompanyResult saveResult = new SaveCompanyResult();

            if (e.Result != null)
            {
                saveResult = (SaveCompanyResult)e.Result;
            }

            if (saveResult.Status)
            {
                // Start the extract and sync
                extractBW.RunWorkerAsync(saveResult.IRCompanyID);
            }
            else
            {
                // Reset user interface 
                ExtractCompleted();
            }
        }

        /// <summary>
        /// After login: checks for a newer release, then builds empty slots, then branches. An
        /// admin in advanced mode gets AdvancedOptions and the window closes. Any other admin keeps
        /// this window and can edit. A non-admin reloads the slots and gets the ExtractCompanies
        /// window.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ComLibs.ComLibs clComLibs;
            bool blnUpTodate;
            string strVersion;
            bool blnMandatory;

            // Initialise variables
            clComLibs = InitialiseComLibs();

            // Check to see if we are running the latest version
            DisplayApplicationStatusInformation(Properties.Resources.CheckingApplicationVersionMessage);
            (strVersion, blnUpTodate, blnMandatory) = UpToDate();
            if (!blnUpTodate)
            {
                ApplicationUpdate updateWindow;
                updateWindow = new ApplicationUpdate(strVersion, blnMandatory, LogDirectory);
                updateWindow.Owner = this;
                updateWindow.ShowDialog();
            }
            else
            {
                DisplayApplicationStatusInformation(string.Empty);
            }

            // Initialise the company slots
            CompanySlots = new List<CompanySlotInformation>();
            // One empty entry per company the organisation allows. In advanced mode these entries
            // go to AdvancedOptions; the non-admin branch replaces them with the server's list.
            for (int i = 0; i < Organisation.NumberCompanies; i++)
            {
                CompanySlots.Add(new CompanySlotInformation());
            }

            // Are we logging in as and admin?
            if (IsAdminUser)
            {
                // Is advanced mode enabled?
                if (clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "AdvancedMode") != null && clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "AdvancedMode").StartsWith("Y"))
                {
                    // Display the advanced options dialog
                    AdvancedOptions advancedOptions = new AdvancedOptions(LogDirectory, Organisation, CompanySlots, MYOBDrivers, MYOBSTDCollections, OrgSerialKey, IRCloudUserName, APIKey);
                    advancedOptions.ShowInTaskbar = false;
                    advancedOptions.Owner = this;
                    advancedOptions.ShowDialog();

                    // Close the app
                    this.Close();
                }
                else
                {
                    // Start watching for sync updates
                    var syncWatcher = new FileSystemWatcher(ApplicationPath, Properties.Settings.Default.SettingsINIFile);
                    syncWatcher.Changed += new FileSystemEventHandler(iniWatcher_Changed);
                    syncWatcher.NotifyFilter = NotifyFilters.LastWrite;
                    syncWatcher.EnableRaisingEvents = true;

                    // Do we have multiple desktop defined companies?
                    int count = CompanySlots.Where(s => s.DesktopFile && s.Used).Count();
                    // With fewer than two used desktop slots the status line is cleared; with
                    // three, for example, MultipleDesktopCompaniesExist is formatted with 3 and
                    // shown in bold.
                    if (count < 2)
                    {
                        DisplayApplicationStatusInformation(string.Empty);
                    }
                    else
                    {
                        DisplayApplicationStatusInformation(count > 1 ? string.Format(Properties.Resources.MultipleDesktopCompaniesExist, count) : string.Empty, true);
                    }

                    // Allow manual changes to be made in the future
                    btnAccountingFilePath.IsEnabled = true;
                    txtCompanyName.IsEnabled = true;
                    lblAdvancedOptions.IsEnabled = true;
                }
            }
            else
            {
                // Read the Company slots from the server
                var (gotSlots, message, companySlots) = clComLibs.GetCompanySlotInformation(LogDirectory, Organisation.OrganisationID, Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, APIKey, IRCloudUserName);
                if (!gotSlots)
                {
                    // Do nothing
                    return;
                }
                CompanySlots = companySlots;

                // Display ExtractCompanies window
                ExtractCompanies extractCompaniesWindow = new ExtractCompanies(Organisation, CompanySlots, LogDirectory, MYOBSTDCollections, IRCloudUserName, APIKey);
                extractCompaniesWindow.Owner = this;
                extractCompaniesWindow.ShowDialog();

                // Exit unless this is a silent sync
                if (!Silent)
                {
                    Environment.Exit(0);
                }
                else
                {
                    // Close down this dialog to return to poll situation
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Keeps the extract button in step with the INI lock. A "Sync" value of "Y" in any case
        /// disables the button; any other value, or a missing key, enables it. The short sleep
        /// comes before the read.
        /// </summary>
        private void iniWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            ComLibs.ComLibs clComLibs;

            // Initialise variables
            clComLibs = InitialiseComLibs();

            // Give the system time to write the token
            Thread.Sleep(50);

            if (clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync") != null)
            {
                if (clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync").Equals("Y", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Disable interactions
                    EnableDisableCompanyEdit(false);
                }
                else
                {
                    // Enable interactions
                    EnableDisableCompanyEdit(true);
                }
            }
            else
            {
                // Enable interactions
                EnableDisableCompanyEdit(true);
            }
        }

        /// <summary>
        /// Runs on the worker thread. It checks the credentials with the "Desktop" login type, then
        /// downloads the organisation, lists drivers, downloads and shows the products, and in
        /// standard mode reads the slots and prepares Company. Each failed step shows an error and
        /// exits the process with -1.
        /// </summary>
        private void loginBW_DoWork(object sender, DoWorkEventArgs e)
        {
            (bool Result, string Message, OrganisationDefinition Value) organisationResult;
            (bool Status, string Message, List<CompanySlotInformation> companySlots) slotResult;
            CompanySlotInformation companySlotInformation;

            // Initialise variables
            MYOBSTDCollections = new List<Collection>();
            MYOBDrivers = new List<string>();
            companySlotInformation = null;
            ComLibs.ComLibs clComLibs = InitialiseComLibs();

            // The last argument turns on logging inside SetSecureWebClient. On success CanLogIn
            // stores these same values in the credential fields again.
            if (!CanLogIn(APIKey, OrgSerialKey, IRCloudUserName, "Desktop", true))
            {
                MessageBox.Show(Properties.Resources.InvalidLogin, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                System.Environment.Exit(-1);
            }

            // Get the organisation details from the server
            DisplayApplicationStatusInformation("Downloading organisation information . . .");
            // GetSAASOrganisation also fills ODBCCountyCode from the country substitutions and
            // sets the global organisation key and login ID used by error logging.
            organisationResult = GetSAASOrganisation();
            if (!organisationResult.Result)
            {
                MessageBox.Show(string.Format(Properties.Resources.CannotSelectOrganisationError, organisationResult.Message), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                System.Environment.Exit(-1);
            }

            Organisation = organisationResult.Value;

            // Figure out if its advanced or standard
            if (Organisation.AdvancedDB.HasValue)
            {
                if (Convert.ToBoolean(Organisation.AdvancedDB))
                {
                    AdvancedDB = true;
                }
            }

            if (Organisation.DisplayAllProducts.HasValue)
            {
                if (Convert.ToBoolean(Organisation.DisplayAllProducts))
                {
                    DisplayAllProducts = true;
                }
            }

            // Enumerate MYOB Drivers
            EnumerateMYOBDrivers(string.IsNullOrEmpty(Organisation.ODBCCountyCode) ? Organisation.OrganisationCountryCode : Organisation.ODBCCountyCode, AdvancedDB);

            DisplayApplicationStatusInformation("Downloading MYOB product information . . .");
            if (AdvancedDB)
            {
                // Get the list of Advanced Distributions
                var (gotProducts, message, products) = GetAdvancedProducts(DisplayAllProducts ? string.Empty : Organisation.OrganisationCountryCode);

                if (!gotProducts)
                {
                    MessageBox.Show(message, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    System.Environment.Exit(-1);
                }
                MYOBSTDCollections = products;

                // Add to the combo box
                foreach (Collection cItem in MYOBSTDCollections)
                {
                    // Each item is marshalled to the UI thread by its own Invoke call, in server
                    // order.
                    PopulateMYOBSTDProduct(cItem);
                }
            }
            else
            {
                // Get the list of STD Products
                var (gotProducts, message, products) = GetSTDMYOBProducts(Organisation.OrganisationCountryCode);

                if (!gotProducts)
                {
                    MessageBox.Show(message, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    System.Environment.Exit(-1);
                }
                MYOBSTDCollections = products;

                // Add to the combo box
                foreach (Collection cItem in MYOBSTDCollections)
                {
                    PopulateMYOBSTDProduct(cItem);
                }
            }

            // Non-administrative users can only change software top level
            // so remove the drop down
            if (cboMYOBSTDProducts.Items.Count > 1)
            {
                SetMYOBSTDProductEnabled(true);
            }
            else
            {
                SetMYOBSTDProductEnabled(false);
            }

            // Present this information to the user
            DisplayOrganisationDetails(organisationResult.Value);

            // Is advanced mode disabled?
            if (clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "AdvancedMode") == null || clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "AdvancedMode").StartsWith("N"))
            {
                // Display message
                DisplayApplicationStatusInformation(Properties.Resources.DownloadingCompaniesMessage);

                // Read the Company slots from the server
                slotResult = clComLibs.GetCompanySlotInformation(LogDirectory, Organisation.OrganisationID, Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, APIKey, IRCloudUserName);
                if (!slotResult.Status)
                {
                    MessageBox.Show(slotResult.Message, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    System.Environment.Exit(-1);
                }
                CompanySlots = slotResult.companySlots;

                // Set display message
                DisplayApplicationStatusInformation(string.Empty);

                // Configure the form
                if (IsAdminUser)
                {
                    // Do we have any installers left?
                    var desktopCompanies = CompanySlots.Where(s => s.DesktopFile && s.Used).Count();
                    if (desktopCompanies > 0)
                    {
                        // There is only one option so display it
                        if (desktopCompanies == 1)
                        {
                            // Get the list of companies
                            companySlotInformation = CompanySlots.OrderBy(s => s.Slot).Where(s => s.DesktopFile && s.Used).FirstOrDefault();

                            // Pull out the company
                            Company = (CompanyDefinition)companySlotInformation.Company.Clone();
                        }

                        // Do we still have them left after checks?
                        if (desktopCompanies > 1 || desktopCompanies == 1 && !string.IsNullOrEmpty(Company.AccountingPassword))
                        {
                            // Switch to advanced mode
                            clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "AdvancedMode", "Y");
                            return;
                        }

                        // Pull out the single company
                        companySlotInformation = CompanySlots.OrderBy(s => s.Slot).Where(s => s.DesktopFile && s.Used).FirstOrDefault();
                        Company = (CompanyDefinition)companySlotInformation.Company.Clone();

                        // Standard companies need their file on disk. Any other type needs the
                        // organisation's advanced mode, and without it the process exits after
                        // showing the parent URL.
                        if (Company.DBType.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Check file exists
                            if (File.Exists(Company.AccountingPath))
                            {
                                // Set the appropriate combo boxes
                                MYOBDriver = Company.AccountingType;
                                AccountingCompanyFilePath = Company.AccountingPath;

                                // The stored driver and path are kept in the fields and then
                                // displayed. DisplayCompanyDetails marshals to the UI thread and
                                // selects the product with this CollectionID.
                                DisplayCompanyDetails(Company.CollectionID, Company.AccountingPath, Company.PayrollPath, Company.CompanyName);
                            }
                            else
                            {
                                // Update the display information
                                DisplayCompanyDetails(Company.CollectionID, string.Empty, string.Empty, Company.CompanyName);

                                // Write the error message
                                MessageBox.Show(string.Format(Properties.Resources.InvalidCompanyFile, companySlotInformation.Company.AccountingPath), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                        else
                        {
                            if (!AdvancedDB)
                            {
                                MessageBox.Show(string.Format(Properties.Resources.AdvancedDatabaseDisabled, Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBParentURL : Properties.Settings.Default.BIForMYOBParentURL), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                                System.Environment.Exit(-1);
                            }
                            else
                            {
                                // Non-standard companies keep their path and password in the
                                // fields. For "MYOB_AR2012" the path box then stays empty and
                                // these fields carry the values.
                                AccountingCompanyFilePath = Company.AccountingPath;
                                AccountingPassword = Company.AccountingPassword;

                                DisplayCompanyDetails(Company.CollectionID, Company.AccountingPath, Company.PayrollPath, Company.CompanyName);
                            }
                        }
                    }
                    else
                    {
                        // Initialise a new company
                        Company = new CompanyDefinition();
                        Company.OrganisationID = Organisation.IROrganisationID;
                        Company.OrganisationSerialKey = Organisation.OrganisationID;

                        // Get the first spare company slot
                        companySlotInformation = CompanySlots.OrderBy(s => s.Slot).Where(s => !s.Used).FirstOrDefault();
                        if (companySlotInformation != null)
                        {
                            Company.CompanyCode = companySlotInformation.Slot;

                        }
                        else
                        {
                            // No companies left, assign to first slot
                            Company.CompanyCode = 1;
                        }

                        // Set the correct MYOB Product
                        SetMYOBSTDProduct(0);
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user choose the source for the selected product. A "SQLServer" product opens
        /// the connection-string helper, a "MYOB_AR2012" product opens ARLCompanyFileChooser, and
        /// every other product opens the file dialog. The file dialog is filtered to .myo for
        /// "MYOB_STD" and to .PAY for "MYOB_PAY", and payroll also needs its ODBC driver.
        /// </summary>
        private void btnAccountingFilePath_Click(object sender, RoutedEventArgs e)
        {
            bool? result = null;
            ComLibs.ComLibs clComLibs;

            // Initialise variables
            clComLibs = InitialiseComLibs();
            
            OpenFileDialog dlg = new OpenFileDialog()
            {
                Title = Properties.Resources.SelectMYOBCompanyFileTitle
            };

            if (MYOBCollection.Locale.Equals("MYOB_STD") || MYOBCollection.Locale.Equals("MYOB_PAY", StringComparison.CurrentCultureIgnoreCase))
            {
                if (MYOBCollection.Locale.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Standard
                    dlg.DefaultExt = ".myo";
                    dlg.Filter = "MYOB Company Files (.myo)|*.myo";
                }
                else
                {
                    // Check payroll driver installed
                    if (!clComLibs.MYOBPayrollODBCDriverInstalled())
                    {
                        MessageBox.Show(Properties.Resources.VFPDownloadURL, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    // Payroll
                    dlg.DefaultExt = ".PAY";
                    dlg.Filter = "MYOB Payroll Files (.PAY)|*.PAY";
                }
            }

            // Set other options
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;

            // The helper starts from the current text, and on OK writes the new string back. That
            // raises txtAccountingFilePath_TextChanged, which re-checks the buttons.
            if (MYOBCollection.Version.Equals("SQLServer", StringComparison.CurrentCultureIgnoreCase))
            {
                // Display the connection string helper
                ConnectionStringHelper connectionStringHelper = new ConnectionStringHelper();
                connectionStringHelper.Owner = this;
                connectionStringHelper.IRDBConnectionString = txtAccountingFilePath.Text;
                result = connectionStringHelper.ShowDialog();

                if (result.HasValue && Convert.ToBoolean(result))
                {
                    // Assign the connection string
                    txtAccountingFilePath.Text = connectionStringHelper.IRDBConnectionString;
                }
            }
            else
            {
                DisplayApplicationStatusInformation(Properties.Resources.PleaseSelectCompanyFile);

                // The chooser gets the organisation's country, the current path and the log
                // folders. On OK the path and password go into the fields, the path box stays
                // empty and the name box is filled, so the TextChanged handlers enable the buttons
                // from AccountingCompanyFilePath.
                if (MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Open the ARL service file chooser
                    ARLCompanyFileChooser fileChooser = new ARLCompanyFileChooser();
                    fileChooser.OrganisationCountryCode = Organisation.OrganisationCountryCode;
                    fileChooser.CompanyFilePath = AccountingCompanyFilePath;
                    fileChooser.LogDirectory = LogDirectory;
                    result = fileChooser.ShowDialog();
                    if (result.HasValue && Convert.ToBoolean(result))
                    {
                        AccountingCompanyFilePath = fileChooser.CompanyFilePath;
                        AccountingPassword = fileChooser.Password;
                        txtAccountingFilePath.Text = string.Empty;
                        txtCompanyName.Text = fileChooser.CompanyName;
                    }
                }
                else
                {
                    // Standard MYOB
                    result = dlg.ShowDialog(this);

                    // Process file
                    if (result == true)
                    {
                        AccountingCompanyFilePath = dlg.FileName;
                        txtCompanyName.Text = string.Empty;
                        ClearExtractStatusInformation();
                    }
                    else
                    {
                        // A cancelled dialog clears the stored path and the name, so the extract
                        // checks and the enable rules treat the company as not yet chosen.
                        AccountingCompanyFilePath = null;
                        txtCompanyName.Text = string.Empty;
                    }

                    DisplayApplicationStatusInformation(string.Empty);

                    // Display result
                    txtAccountingFilePath.Text = clComLibs.ShortenFilePath(AccountingCompanyFilePath);
                }
            }
        }

        /// <summary>
        /// Adds matching driver names from the machine's ODBC Drivers registry key to MYOBDrivers
        /// without clearing it first, so callers give it a new list. With allDrivers, any name
        /// starting with "MYO" or "ABSS" is added. Otherwise the name must contain one of those
        /// prefixes followed by the upper-cased country code, ignoring case; for example, "au"
        /// builds "(MYO|ABSS)AU".
        /// </summary>
        private void EnumerateMYOBDrivers(string countryCode, bool allDrivers = false)
        {
            ComLibs.ComLibs clComLibs;
            Microsoft.Win32.RegistryKey installedDrivers;

            clComLibs = InitialiseComLibs();
            installedDrivers = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\ODBC\\ODBCINST.INI\\ODBC Drivers");
            foreach (string valueName in installedDrivers.GetValueNames())
            {
                if (allDrivers)
                {
                    if (valueName.StartsWith("MYO", StringComparison.CurrentCultureIgnoreCase) || valueName.StartsWith("ABSS", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (Properties.Settings.Default.BetaVersion)
                        {
                            clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Found MYOB ODBC driver {0}", valueName));
                        }

                        MYOBDrivers.Add(valueName);
                    }
                }
                else
                {
                    if (Regex.IsMatch(valueName, string.Format("(MYO|ABSS){0}", countryCode.ToUpper()), RegexOptions.IgnoreCase))
                    {
                        if (Properties.Settings.Default.BetaVersion)
                        {
                            clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Found MYOB ODBC driver {0}", valueName));
                        }

                        MYOBDrivers.Add(valueName);
                    }
                }
            }
            // Closes the registry handle once all value names have been checked.
            installedDrivers.Close();
        }

        /// <summary>
        /// Re-evaluates the buttons and fills in missing details whenever the path text changes, by
        /// the selected product's Locale. "MYOB_STD" looks up the company name and driver. Locale
        /// "MYOB_PAY" (exact case) checks the payroll file and reads its name. Any other product
        /// needs both boxes filled, except "MYOB_AR2012", which needs the stored path.
        /// </summary>
        private void txtAccountingFilePath_TextChanged(object sender, TextChangedEventArgs e)
        {
            ComLibs.ComLibs clComLibs;
            ComLibs.ComLibs.FailureReason failureReason;
            string strError;
            string strCompanyName;
            string strMYOBDriver;

            clComLibs = InitialiseComLibs();
            failureReason = ComLibs.ComLibs.FailureReason.None;
            strError = null;
            strCompanyName = null;
            strMYOBDriver = null;

            if (MYOBCollection.Locale.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))
            {
                if (!string.IsNullOrEmpty(txtAccountingFilePath.Text))
                {
                    btnDataExtract.IsEnabled = true;
                    btnGotoIR.IsEnabled = true;

                    if (string.IsNullOrEmpty(txtCompanyName.Text))
                    {
                        // See if there is a driver installed for country code
                        if (MYOBDrivers.Count() == 0)
                        {
                            btnDataExtract.IsEnabled = false;
                            btnGotoIR.IsEnabled = false;

                            // Tell the user to install MYOB ODBC Driver
                            MessageBox.Show(Properties.Resources.NoMYOBDriversInstalled, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            // See what the company name is
                            if (clComLibs.GetCompanyName(LogDirectory, MYOBDrivers, AccountingCompanyFilePath, MYOBCollection.CountryCode, ref strCompanyName, ref strMYOBDriver))
                            {
                                txtCompanyName.Text = strCompanyName;
                                MYOBDriver = strMYOBDriver;
                            }
                            else
                            {
                                // Clear the fields for the user to start again
                                txtAccountingFilePath.Text = string.Empty;
                                MYOBDriver = null;
                            }
                        }
                    }
                }
                else
                {
                    btnDataExtract.IsEnabled = false;
                    btnGotoIR.IsEnabled = false;
                }
            }
            else if (MYOBCollection.Locale.Equals("MYOB_PAY"))
            {
                if (!string.IsNullOrEmpty(txtAccountingFilePath.Text))
                {
                    btnDataExtract.IsEnabled = true;
                    btnGotoIR.IsEnabled = true;

                    // Logon does not work if the data path isn't .\DATA after the last one
                    if (!clComLibs.CanLoginMYOBPayrollCompanyFile(LogDirectory, AccountingCompanyFilePath, true, ref failureReason, ref strError))
                    {
                        switch (failureReason)
                        {
                            case ComLibs.ComLibs.FailureReason.DriverNotInstalled:
                                MessageBox.Show(Properties.Resources.VFPDownloadURL, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            default:
                                MessageBox.Show(strError, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                                break;
                        }
                    }
                    else
                    {
                        // See what the company name is
                        if (string.IsNullOrEmpty(txtCompanyName.Text))
                        {
                            // The name is read from the payroll file only when the name box is
                            // still empty, so a name typed or loaded earlier is kept.
                            if (clComLibs.GetPayrollCompanyName(LogDirectory, AccountingCompanyFilePath, ref strCompanyName))
                            {
                                txtCompanyName.Text = strCompanyName;
                            }
                        }
                    }
                }
            }
            else
            {
                if (!MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (string.IsNullOrEmpty(txtAccountingFilePath.Text) || string.IsNullOrEmpty(txtCompanyName.Text))
                    {
                        btnDataExtract.IsEnabled = false;
                        btnGotoIR.IsEnabled = false;
                    }
                    else
                    {
                        btnDataExtract.IsEnabled = true;
                        btnGotoIR.IsEnabled = true;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(AccountingCompanyFilePath))
                    {
                        btnDataExtract.IsEnabled = false;
                        btnGotoIR.IsEnabled = false;
                    }
                    else
                    {
                        btnDataExtract.IsEnabled = true;
                        btnGotoIR.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the parent web address, on the development server when Globals.DevServerMode is
        /// set. If starting the address itself throws, the same address is passed to
        /// "IExplore.exe". A failure there too is logged and reported. Disposing the Process object
        /// does not stop the started program.
        /// </summary>
        private void btnGotoIR_Click(object sender, RoutedEventArgs e)
        {
            ComLibs.ComLibs clComLibs;

            clComLibs = InitialiseComLibs();

            try
            {
                using (Process p = new Process())
                {
                    string url;
                    url = Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBParentURL : Properties.Settings.Default.BIForMYOBParentURL;

                    p.StartInfo.FileName = url;
                    try
                    {
                        p.Start();
                    }
                    catch (Exception)
                    {
                        // No default browser
                        ProcessStartInfo pi = new ProcessStartInfo("IExplore.exe", url);
                        p.StartInfo = pi;
                        p.Start();
                    }
                }
            }
            catch (Exception exception)
            {
                clComLibs.WriteApplicationLogEntry(LogDirectory, exception.Message);
                MessageBox.Show(Properties.Resources.CannotOpenBrowserMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// In interactive mode, closing the window logs the time and ends the process with code 0.
        /// In silent mode the process keeps running.
        /// </summary>
        private void frmBI4CloudConnector_Closed(object sender, EventArgs e)
        {
            if (!Silent)
            {
                WriteLogEntry($"Application closed at: {DateTime.Now:dd/MM/yyyy HH:mm:ss}");
                Environment.Exit(0);
            }
        }
        #endregion
        #region Public functions
        /// <summary>
        /// Log helpers for other classes; each call builds its own ComLibs and writes through the
        /// current LogDirectory.
        /// </summary>
        public void WriteLogEntry(string message)
        {
            ComLibs.ComLibs clComLibs;

            clComLibs = InitialiseComLibs();
            clComLibs.WriteApplicationLogEntry(LogDirectory, message);
        }

        public void WriteExceptionLogEntry(string message)
        {
            ComLibs.ComLibs clComLibs;

            clComLibs = InitialiseComLibs();
            clComLibs.WriteExceptionLogEntry(LogDirectory, message);
        }

        /// <summary>
        /// Points LogDirectory at three folders under the application directory and creates any
        /// that are missing. A folder that cannot be created is logged and reported, and the
        /// process exits with -1. LogDirectory is assigned before the first check, so the log calls
        /// inside already have their target paths.
        /// </summary>
        public void CreateDirectories()
        {
            ComLibs.ComLibs clComLibs;

            clComLibs = InitialiseComLibs();

            // Initialise log location
            LogDirectory = new ETL_LogDirectory()
            {
                MDBDataDirectory = Path.Combine(ApplicationPath, "ir_extract_data"),
                LogDirectory = Path.Combine(ApplicationPath, "ir_intranet_docs"),
                SyncDirectory = Path.Combine(ApplicationPath, "ir_sync"),
                IRDBInstallDirectory = ApplicationPath
            };

            // Check to see if the data directory exists
            try
            {
                if (!Directory.Exists(LogDirectory.MDBDataDirectory))
                {
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Creating directory {0} . . .", LogDirectory.MDBDataDirectory));
                    Directory.CreateDirectory(LogDirectory.MDBDataDirectory);
                }
            }
            catch (Exception exception)
            {
                clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Unable to create directory '{0}'; Error: {1}", LogDirectory.MDBDataDirectory, exception.Message));
                MessageBox.Show(string.Format(Properties.Resources.CannotCreateDirectoryMessage, LogDirectory.MDBDataDirectory), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(-1);
            }

            // Check to see if the Log directory exists
            try
            {
                if (!Directory.Exists(LogDirectory.LogDirectory))
                {
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Creating directory {0} . . .", LogDirectory.LogDirectory));
                    Directory.CreateDirectory(LogDirectory.LogDirectory);
                }
            }
            catch (Exception exception)
            {
                clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Unable to create directory '{0}'; Error: {1}", LogDirectory.LogDirectory, exception.Message));
                MessageBox.Show(string.Format(Properties.Resources.CannotCreateDirectoryMessage, LogDirectory.LogDirectory), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(-1);
            }

            // Check to see if the sync directory exists
            try
            {
                if (!Directory.Exists(LogDirectory.SyncDirectory))
                {
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Creating directory {0} . . .", LogDirectory.SyncDirectory));
                    Directory.CreateDirectory(LogDirectory.SyncDirectory);
                }
            }
            catch (Exception exception)
            {
                clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Unable to create directory '{0}'; Error: {1}", LogDirectory.SyncDirectory, exception.Message));
                MessageBox.Show(string.Format(Properties.Resources.CannotCreateDirectoryMessage, LogDirectory.SyncDirectory), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(-1);
            }
        }
        /// <summary>
        /// Marks the record sync in the status line, sends Company to the server, and returns
        /// whether the server accepted it. irCompanyID goes in with the known ID, or null, and
        /// comes back with the server's value.
        /// </summary>
        private bool SaveCompany(ref int? irCompanyID)
        {
            // Initialise variables
            Boolean companySaveResult = true;
            string strSaveReturnMessage = string.Empty;

            // Set the update 
            UpdatingCompanyRecord = true;
            // Because UpdatingCompanyRecord is now true, the display shows the sync-record
            // message, whatever text is passed.
            DisplayExtractStatusInformation(Properties.Resources.SyncCompanyDefinitionsRecord);

            // Sync to Saas and retrieve IRCompanyID
            if (!SyncCompanyToCloud(Company, ref irCompanyID, ref strSaveReturnMessage))
            {
                companySaveResult = false;

                // Tell the user why the company was not saved
                DisplayMessageBox(new MessageBoxData() { Message = strSaveReturnMessage, Button = MessageBoxButton.OK, Image = MessageBoxImage.Error });
            }

            // Reset the display
            UpdatingCompanyRecord = false;
            

            // Return the status
            return companySaveResult;
        }

        /// <summary>
        /// Refreshes the live timing on the UI thread every interval. The extract phase is shown as
        /// hours, minutes and seconds, while the upload phase is shown as whole minutes and
        /// seconds. For example, 75 seconds into the upload gives "1m15s". If both flags are set,
        /// the second call replaces the first, since each call rebuilds the line.
        /// </summary>
        private void ExtractTimer_Tick(object sender, EventArgs e)
        {
            // Are we in an extract?
            if (InExtract)
            {
                // Calculate the difference between start and end times
                TimeSpan value = DateTime.Now.Subtract(Convert.ToDateTime(ExtractStartTime));

                // Display the result
                DisplayExtractStatusInformation(string.Format("{0:00}h{1:00}m{2:00}s", value.Hours, value.Minutes, value.Seconds));
            }

            // Are we in an upload?
            if (InUpload)
            {
                // Calculate the difference between start and end times
                TimeSpan value = DateTime.Now.Subtract(Convert.ToDateTime(UploadStartTime));

                // Display the result
                DisplayExtractStatusInformation(string.Format("{0:#0}m{1:00}s", (int)value.TotalMinutes, value.Seconds));
            }
        }

        /// <summary>
        /// Locks the editing controls, checks the INI lock and the user's entries, completes
        /// Company for the product type, and starts companyBW. Every early return restores the same
        /// four controls, so the window is usable again after a refused start. On success they stay
        /// locked until ExtractCompleted.
        /// </summary>
        private void btnDataExtract_Click(object sender, RoutedEventArgs e)
        {
            string strError;
            string strConnection;
            string strAPIBaseURI;
            ComLibs.ComLibs clComLibs;
            Collection selectedProduct;
            ComLibs.ComLibs.FailureReason failureReason;
            
            // Initialise variables
            clComLibs = InitialiseComLibs();
            // The selected item is taken now, since later steps copy its CollectionID, country,
            // product and locale into Company.
            selectedProduct = cboMYOBSTDProducts.SelectedItem as Collection;
            strConnection = null;
            strError = null;

            // Disable MYOB selection
            cboMYOBSTDProducts.IsHitTestVisible = false;
            txtCompanyName.IsEnabled = false;
            btnAccountingFilePath.IsEnabled = false;
            btnDataExtract.IsEnabled = false;
            failureReason = ComLibs.ComLibs.FailureReason.None;

            // Read the API base URI
            strAPIBaseURI = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APIBaseURI");
            if (string.IsNullOrEmpty(strAPIBaseURI))
            {
                // Set the default
                strAPIBaseURI = Properties.Settings.Default.ARLBaseURI;
            }

            // Check to see if a sync is in process
            if (clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync") != null)
            {
                if (clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync").Equals("Y", StringComparison.CurrentCultureIgnoreCase))
                {
                    cboMYOBSTDProducts.IsHitTestVisible = true;
                    txtCompanyName.IsEnabled = true;
                    btnAccountingFilePath.IsEnabled = true;
                    btnDataExtract.IsEnabled = true;

                    // Tell the user
                    MessageBox.Show(Properties.Resources.SyncAlreadyInProgress, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }

            // Make sure something has been selected
            if (cboMYOBSTDProducts.SelectedIndex < 0)
            {
                cboMYOBSTDProducts.IsHitTestVisible = true;
                txtCompanyName.IsEnabled = true;
                btnAccountingFilePath.IsEnabled = true;
                btnDataExtract.IsEnabled = true;

                // Clear progress information
                DisplayApplicationStatusInformation(string.Empty);
                DisplayExtractStatusInformation("CLEAR");

                // Tell the user
                MessageBox.Show(Properties.Resources.MYOBSTDProductNotSelected, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Make sure we have a selected file
            if (!MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
            {
                if (string.IsNullOrEmpty(txtAccountingFilePath.Text))
                {
                    cboMYOBSTDProducts.IsHitTestVisible = true;
                    txtCompanyName.IsEnabled = true;
                    btnAccountingFilePath.IsEnabled = true;
                    btnDataExtract.IsEnabled = true;

                    // Clear progress information
                    DisplayApplicationStatusInformation(string.Empty);
                    DisplayExtractStatusInformation("CLEAR");

                    // Tell the user
                    MessageBox.Show(Properties.Resources.NoMYOBCompanyFileSelected, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(AccountingCompanyFilePath))
                {
                    cboMYOBSTDProducts.IsHitTestVisible = true;
                    txtCompanyName.IsEnabled = true;
                    btnAccountingFilePath.IsEnabled = true;
                    btnDataExtract.IsEnabled = true;

                    // Clear progress information
                    DisplayApplicationStatusInformation(string.Empty);
                    DisplayExtractStatusInformation("CLEAR");

                    // Tell the user
                    MessageBox.Show(Properties.Resources.NoMYOBCompanyFileSelected, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
              
            // Make sure we have a company name
            if (string.IsNullOrEmpty(txtCompanyName.Text))
            {
                cboMYOBSTDProducts.IsHitTestVisible = true;
                txtCompanyName.IsEnabled = true;
                btnAccountingFilePath.IsEnabled = true;
                btnDataExtract.IsEnabled = true;

                // Clear progress information
                DisplayApplicationStatusInformation(string.Empty);
                DisplayExtractStatusInformation("CLEAR");

                // Tell the user
                MessageBox.Show(Properties.Resources.MYOBCompanyNameNULLMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Make sure the driver is set if STD
            if (MYOBCollection.Locale.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))
            {
                if (MYOBDrivers.Count == 0)
                {
                    cboMYOBSTDProducts.IsHitTestVisible = true;
                    txtCompanyName.IsEnabled = true;
                    btnAccountingFilePath.IsEnabled = true;
                    btnDataExtract.IsEnabled = true;

                    // Clear progress information
                    DisplayApplicationStatusInformation(string.Empty);
                    DisplayExtractStatusInformation("CLEAR");

                    // Tell the user
                    MessageBox.Show(Properties.Resources.NoMYOBDriversInstalled, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            // OK, we're selected a MYOB desktop file, we can proceed
            Company.OrganisationID = Organisation.IROrganisationID;
            Company.OrganisationSerialKey = Organisation.OrganisationID;
            Company.CompanyName = txtCompanyName.Text;

            if (MYOBCollection.Locale.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))
            {
                // For standard files the full stored path and the driver found by GetCompanyName
                // are what the extract uses, never the shortened text.
                Company.AccountingPath = AccountingCompanyFilePath;
                Company.AccountingType = MYOBDriver;
            }
            else if (MYOBCollection.Locale.Equals("MYOB_PAY", StringComparison.CurrentCultureIgnoreCase))
            {
                // Verify payroll file first
                if (!clComLibs.CanLoginMYOBPayrollCompanyFile(LogDirectory, AccountingCompanyFilePath, true, ref failureReason, ref strError))
                {
                    cboMYOBSTDProducts.IsHitTestVisible = true;
                    txtCompanyName.IsEnabled = true;
                    btnAccountingFilePath.IsEnabled = true;
                    btnDataExtract.IsEnabled = true;

                    switch (failureReason)
                    {
                        case ComLibs.ComLibs.FailureReason.DriverNotInstalled:
                            MessageBox.Show(Properties.Resources.VFPDownloadURL, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        default:
                            MessageBox.Show(strError, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                    }
                }

                // Assign the file we need to process
                Company.AccountingPath = AccountingCompanyFilePath;
                Company.AccountingType = null;
            }
            else
            {
                // Check the connection to make sure it will work
                if (!MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Other database products are tested with the connection string typed in the
                    // box. TestConnection also returns the connection it tried, which appears in
                    // the error message.
                    if (!clComLibs.TestConnection(txtAccountingFilePath.Text, ref strConnection, ref strError))
                    {
                        cboMYOBSTDProducts.IsHitTestVisible = true;
                        txtCompanyName.IsEnabled = true;
                        btnAccountingFilePath.IsEnabled = true;
                        btnDataExtract.IsEnabled = true;

                        // Clear progress information
                        DisplayApplicationStatusInformation(string.Empty);
                        DisplayExtractStatusInformation("CLEAR");

                        // Tell the user
                        MessageBox.Show(string.Format(Properties.Resources.InvalidConnectionString, strConnection, strError), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
                else
                {
                    // Perform an authentication test but don't throw a warning on password not accepted
                    if (!clComLibs.CanLogIn(AccountingCompanyFilePath, ref failureReason, ref strError, strAPIBaseURI, "Administrator", AccountingPassword))
                    {
                        // Reset user interface
                        if (failureReason == ComLibs.ComLibs.FailureReason.InvalidCredentials)
                        {
                            // Do not display usual authentication error message - we are to keep
                            // trying until we get it right or cancel out of the dialog
                            MessageBox.Show(Properties.Resources.InvalidPasswordEntered, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else if (failureReason == ComLibs.ComLibs.FailureReason.InvalidCompanyFile)
                        {
                            // The company file may have moved or been deleted
                            MessageBox.Show(string.Format(Properties.Resources.ARLCompanyFileNotFound, txtCompanyName.Text), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else if (failureReason == ComLibs.ComLibs.FailureReason.ConnectionError)
                        {
                            // MYOB ARL Services has not been started
                            MessageBox.Show(string.Format(Properties.Resources.ARLServiceNotAvailable, strAPIBaseURI), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            // Not expected to get here
                            MessageBox.Show(string.Format(Properties.Resources.MYOBARLConnectionError, strError), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                        }

                        cboMYOBSTDProducts.IsHitTestVisible = true;
                        txtCompanyName.IsEnabled = true;
                        btnAccountingFilePath.IsEnabled = true;
                        btnDataExtract.IsEnabled = true;

                        // Clear progress information
                        DisplayApplicationStatusInformation(string.Empty);
                        DisplayExtractStatusInformation("CLEAR");
                        return;
                    }
                }

                // Assign the file we need to process
                Company.AccountingPath = MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase) ? AccountingCompanyFilePath : txtAccountingFilePath.Text;
                Company.AccountingType = null;
            }

            // Remainder of attributes
            Company.AccountingEnabled = true;
            Company.ProductVendor = MYOBCollection.Vendor;
            Company.ExtractDB = "IRDB";
            Company.PayrollEnabled = false;
            // "MYOB_AR2012" products get "L", all others "O".
            Company.AR2012Mode = MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase) ? "L" : "O";
            Company.AuthMethod = "J";
            Company.CollectionID = selectedProduct.CollectionID;
            Company.CompanyCountry = selectedProduct.CountryCode;
            Company.CompanyProduct = selectedProduct.Product;
            Company.DBType = selectedProduct.Locale;
            Company.CloudSync = true;
            Company.RepeatExtractSchedulerTime = "02:00";
            // Only "MYOB_AR2012" companies send a password to the server; every other type sends
            // null.
            Company.AccountingPassword = MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase) ? AccountingPassword : null;
            // A null or empty Version stays null; otherwise surrounding spaces are trimmed.
            Company.ProductVersion = string.IsNullOrEmpty(MYOBCollection.Version) ? null : MYOBCollection.Version.Trim();
            // The template file named by GetIRDBtemplateName for this organisation and company is
            // expected in the irdbTemplates folder under the application directory.
            Company.AccountingIRDBExportTemplate = Path.Combine(ApplicationPath, "irdbTemplates", clComLibs.GetIRDBtemplateName(Organisation, Company));

            // Start the process
            companyBW.RunWorkerAsync();
        }

        /// <summary>
        /// Runs one interactive extract on the worker thread. It reads the three INI tuning values,
        /// attaches the handlers that feed the status display, and saves the company again. It then
        /// sets the start time, takes the INI lock, starts the timer, runs DoExtract and releases
        /// the lock.
        /// </summary>
        private void extractBW_DoWork(object sender, DoWorkEventArgs e)
        {
            string strError;
            Extract.Extract clExtract;
            ComLibs.ComLibs clComLibs;
            int? irCompanyID;

            // Initialise variables
            strError = null;
            clComLibs = InitialiseComLibs();
            clExtract = InitialiseExtract(IRCloudUserName, APIKey, Organisation, Company, LogDirectory);

            // Initialise the default APIMaxRecords size
            List<int> apiMaxRecords = new List<int>() { 1000, 800, 600, 400, 200, 100, 50, 25 };
            int apiTimeout = 100;
            int maxRetryCount = 5;

            // Check for a value in the INI file
            var iniMaxRecords = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APIMaxRecords");
            if (!string.IsNullOrEmpty(iniMaxRecords))
            {
                // Clear the list
                apiMaxRecords = new List<int>();

                // Load up the apiMaxRecords
                foreach (string item in iniMaxRecords.Split(','))
                {
                    apiMaxRecords.Add(Convert.ToInt32(item));
                }
            }

            // Check for an API timeout in the INI file
            var iniApiTimeout = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APITimeout");
            if (!string.IsNullOrEmpty(iniApiTimeout))
            {
                // A missing or empty "APITimeout" keeps 100, and text that is not an integer
                // resets it to 100. "MaxRetryCount" below follows the same rule with 5.
                if (!int.TryParse(iniApiTimeout, out apiTimeout))
                {
                    apiTimeout = 100;
                }
            }

            // Check for a retry count in the INI file
            var iniMaxRetryCount = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "MaxRetryCount");
            if (!string.IsNullOrEmpty(iniMaxRetryCount))
            {
                if (!int.TryParse(iniMaxRetryCount, out maxRetryCount))
                {
                    maxRetryCount = 5;
                }
            }

            // Get the IRCompanyID
            irCompanyID = null;
            // The argument is the server company ID that companyBW_RunWorkerCompleted passed in
            // boxed form; without one, SaveCompany starts from null.
            if (e.Argument != null)
            {
                irCompanyID = Convert.ToInt32(e.Argument);
            }
            else
            {
                irCompanyID = null;
            }

            // Add event handlers
            clExtract.DisplayApplicationStatus += new EventHandler(extract_DisplayApplicationStatus);
            clExtract.DisplayExtractStatus += new EventHandler(extract_DisplayExtractStatus);
            clExtract.InExtract += new EventHandler(extract_InExtract);
            clExtract.InUpload += new EventHandler(extract_InUpload);
            clExtract.ExtractComplete += new EventHandler(extract_ExtractComplete);
            clExtract.ExtractStatus += new EventHandler(extract_ExtractStatus);
            clExtract.ExtractEndTime += new EventHandler(extract_ExtractEndTime);
            clExtract.UploadStartTime += new EventHandler(extract_UploadStartTime);
            clExtract.UploadEndTime += new EventHandler(extract_UploadEndTime);
            clExtract.DisplayMessageBox += new EventHandler((s, eventArgs) => DisplayMessageBox(s as MessageBoxData));

            // Sync company details to the server
            if (SaveCompany(ref irCompanyID))
            {
                // Get the start time 
                ExtractStartTime = DateTime.Now;

                // Lock out other syncs and start the timer
                clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync", "Y");
                // The handler is removed before it is added, so a second extract in the same window
                // session keeps a single subscription to the timer.
                ExtractTimer.Tick -= new EventHandler(ExtractTimer_Tick);
                ExtractTimer.Tick += new EventHandler(ExtractTimer_Tick);
                // TimerTickInterval is a whole number of seconds.
                ExtractTimer.Interval = new TimeSpan(hours: 0, minutes: 0, seconds: Properties.Settings.Default.TimerTickInterval);
                ExtractTimer.Start();

                // Start the process
                clExtract.DoExtract(irCompanyID, ExtractStartTime, ref strError, true, string.Format("{0} PROMPT", Company.CompanyCountry), false, null, false, apiMaxRecords, apiTimeout, maxRetryCount);

                // Reset the scheduler back to default
                clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync", "N");
            }
        }

        /// <summary>
        /// Runs on the UI thread when the extract worker ends, whether or not DoExtract succeeded.
        /// </summary>
        private void extractBW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ExtractCompleted();
        }

        /// <summary>
        /// Restores the window after an extract or a failed save: it stops the timer, re-enables
        /// editing, clears the application status and relocks the product list when it has one item
        /// or none. The final status line depends on ExtractStatus as last set by the Extract
        /// events.
        /// </summary>
        private void ExtractCompleted()
        {
            ExtractTimer.Stop();
            txtCompanyName.IsEnabled = true;
            btnAccountingFilePath.IsEnabled = true;
            btnDataExtract.IsEnabled = true;
            DisplayApplicationStatusInformation(string.Empty);
            if (cboMYOBSTDProducts.Items.Count > 1)
            {
                SetMYOBSTDProductEnabled(true);
            }
            else
            {
                SetMYOBSTDProductEnabled(false);
            }

            // Did the extract work?
            if (ExtractStatus)
            {
                // An empty argument is not "CLEAR", so the status line is rebuilt from the
                // recorded times, including the summary when ExtractComplete is true.
                DisplayExtractStatusInformation(string.Empty);
            }
            else
            {
                DisplayExtractStatusInformation("CLEAR");
            }
        }

        /// <summary>
        /// The extract_ handlers below copy the value Extract sends as the event sender. A null
        /// sender gives false for the flags and null for the times, and Convert throws if the
        /// sender has some other type that cannot be converted.
        /// </summary>
        private void extract_ExtractStatus(object sender, EventArgs e)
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

        private void extract_ExtractComplete(object sender, EventArgs e)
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
        private void extract_UploadStartTime(object sender, EventArgs e)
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
        private void extract_UploadEndTime(object sender, EventArgs e)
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

        private void extract_ExtractEndTime(object sender, EventArgs e)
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

        private void extract_InUpload(object sender, EventArgs e)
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

        private void extract_InExtract(object sender, EventArgs e)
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
        /// A sender that is not a string arrives as null.
        /// </summary>
        private void extract_DisplayExtractStatus(object sender, EventArgs e)
        {
            DisplayExtractStatusInformation(sender as string);
        }

        private void extract_DisplayApplicationStatus(object sender, EventArgs e)
        {
            DisplayApplicationStatusInformation(sender as string);
        }

        /// <summary>
        /// Headless path to the organisation. It needs the FingerPrint key, restores the
        /// credentials from it, and checks them with the "poll" type. It then downloads the
        /// organisation and records the login ID and organisation key in Globals for error logging.
        /// Each failure returns false with a short reason and no organisation.
        /// </summary>
        public (bool Result, string Message, OrganisationDefinition Value) GetOrganisation()
        {
            SyncParameters syncTokens;
            (bool Status, string Message, OrganisationDefinition Organisation) organisationResult;
            ComLibs.ComLibs clComLibs;

            clComLibs = InitialiseComLibs();

            // Use this if the user is a non-administrator
            if (clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "FingerPrint") == null)
            {
                return (false, "Unable to read INI file", null);
            }

            // Read the finger print
            syncTokens = ReadSyncFile();

            // Confirm login
            if (!CanLogIn(syncTokens.APIKey, syncTokens.OrgSerialKey, syncTokens.LoginID, "poll", false))
            {
                return (false, "Unable to login", null);
            }

            IRCloudUserName = syncTokens.LoginID;
            APIKey = syncTokens.APIKey;
            OrgSerialKey = syncTokens.OrgSerialKey;

            // Get the organisation details from the server
            organisationResult = GetSAASOrganisation();
            if (organisationResult.Status == false)
            {
                return (false, organisationResult.Message, null);
            }

            // Store globals so that the error logging can access the organisation
            Globals.LoginID = syncTokens.LoginID;
            Globals.OrganisationSerialKey = organisationResult.Organisation.OrganisationID;
            return (true, null, organisationResult.Organisation);

        }
        /// <summary>
        /// Downloads the organisation with the current credential fields and sets ODBCCountyCode.
        /// The code starts as the organisation's country code; every substitution whose
        /// CountryRegex matches that code replaces it with its trimmed ReplacementCountry, so when
        /// several match, the last one in the list wins. Web errors are logged and returned as
        /// false; any other exception reaches the caller.
        /// </summary>
        private (bool, string, OrganisationDefinition) GetSAASOrganisation()
        {
            bool blnSuccessful = true;
            string strProceduralStep = null;
            ComLibs.ComLibs clComLibs;

            // Initialise variables
            clComLibs = InitialiseComLibs();

            try
            {
                using (WebClient client = ComLibs.ComLibs.SetSecureWebClient(IRCloudUserName, APIKey, OrgSerialKey, false))
                {
                    strProceduralStep = string.Format("{0}/Organisation/Get", Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);

                    if (Properties.Settings.Default.BetaVersion)
                    {
                        clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Downloading organisation information using URL {0}", strProceduralStep));
                    }

                    string strJson = client.DownloadString(strProceduralStep);

                    if (Properties.Settings.Default.BetaVersion)
                    {
                        clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Organisation information downloaded: {0}", strJson));
                    }

                    var result = ComLibs.ComLibs.JsonToObject<WSReturnOrganisationDefinition>(strJson);
                    if (result.Status)
                    {
                        // Check for any country code substitutions
                        result.Value.ODBCCountyCode = result.Value.OrganisationCountryCode;

                        // Make any substitutions as required
                        foreach (CountrySubstitution item in Globals.CountrySubstitutions.Substitutions)
                        {
                            if (Regex.IsMatch(result.Value.OrganisationCountryCode, item.CountryRegex))
                            {
                                result.Value.ODBCCountyCode = item.ReplacementCountry.Trim();
                            }
                        }
                    }
                    else
                    {
                        // A server reply with Status false returns its own message and no
                        // organisation.
                        return (false, result.Message, null);
                    }

                    // Store globals so that the error logging can access the organisation
                    if (blnSuccessful)
                    {
                        Globals.OrganisationSerialKey = result.Value.OrganisationID;
                        Globals.LoginID = IRCloudUserName;
                    }
                    return (true, null, result.Value);
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    // When the server answered with an error response, GetError reads its message
                    // from that response; otherwise the WebException's own message is used. The
                    // other web methods here handle errors in the same way.
                    var error = ComLibs.ComLibs.GetError(e.Response);
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading organisation details using URL {0}; Error: {1}", strProceduralStep, error.Message));
                    return (false, error.Message, null);
                }
                else
                {
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading organisation details using URL {0}; Error: {1}", strProceduralStep, e.Message));
                    return (false, e.Message, null);
                }
            }
        }

        /// <summary>
        /// Requests the standard product list for one country code and returns the server's status,
        /// message and list as they are. Web errors are logged, while other exceptions return their
        /// message without a log entry.
        /// </summary>
        public (bool Result, string Message, List<Collection> Value) GetSTDMYOBProducts(string countryCode)
        {
            string strProceduralStep = null;
            ComLibs.ComLibs clComLibs;

            // Initialise variables
            clComLibs = InitialiseComLibs();

            try
            {
                using (WebClient client = ComLibs.ComLibs.SetSecureWebClient(IRCloudUserName, APIKey, OrgSerialKey, false))
                {
                    strProceduralStep = string.Format("{0}/Collection/MYOB/STD/Get?countryCode={1}", Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, countryCode);

                    if (Properties.Settings.Default.BetaVersion)
                    {
                        clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Downloading MYOB product information using URL {0}", strProceduralStep));
                    }

                    string strJson = client.DownloadString(strProceduralStep);

                    if (Properties.Settings.Default.BetaVersion)
                    {
                        clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("MYOB product information downloaded: {0}", strJson));
                    }

                    var result = ComLibs.ComLibs.JsonToObject<WSReturnCollections>(strJson);
                    return (result.Status, result.Message, result.Value);
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    var error = ComLibs.ComLibs.GetError(e.Response);
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading MYOB product details using URL {0}; Error: {1}", strProceduralStep, error.Message));
                    return (false, error.Message, null);
                }
                else
                {
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading MYOB product details using URL {0}; Error: {1}", strProceduralStep, e.Message));
                    return (false, e.Message, null);
                }
            }
            catch (Exception exception)
            {
                return (false, exception.Message, null);
            }

        }

        /// <summary>
        /// Requests the advanced product list. A null or empty country code sends no countryCode
        /// query, so the list is not filtered by country.
        /// </summary>
        public (bool Result, string Message, List<Collection> Value) GetAdvancedProducts(string countryCode)
        {
            string strProceduralStep = null;
            ComLibs.ComLibs clComLibs;

            // Initialise variables
            clComLibs = InitialiseComLibs();

            try
            {
                using (WebClient client = ComLibs.ComLibs.SetSecureWebClient(IRCloudUserName, APIKey, OrgSerialKey, false))
                {
                    if (!string.IsNullOrEmpty(countryCode))
                    {
                        strProceduralStep = string.Format("{0}/Collection/Advanced/Get?countryCode={1}", Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, countryCode);
                    }
                    else
                    {
                        strProceduralStep = string.Format("{0}/Collection/Advanced/Get", Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);
                    }

                    if (Properties.Settings.Default.BetaVersion)
                    {
                        clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Downloading MYOB product information using URL {0}", strProceduralStep));
                    }

                    string strJson = client.DownloadString(strProceduralStep);

                    if (Properties.Settings.Default.BetaVersion)
                    {
                        clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("MYOB product information downloaded: {0}", strJson));
                    }

                    var result = ComLibs.ComLibs.JsonToObject<WSReturnCollections>(strJson);
                    return (result.Status, result.Message, result.Value);
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    var error = ComLibs.ComLibs.GetError(e.Response);
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading MYOB product details using URL {0}; Error: {1}", strProceduralStep, error.Message));
                    return (false, error.Message, null);
                }
                else
                {
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading MYOB product details using URL {0}; Error: {1}", strProceduralStep, e.Message));
                    return (false, e.Message, null);
                }
            }
            catch (Exception exception)
            {
                return (false, exception.Message, null);
            }
        }

        /// <summary>
        /// Posts the company as JSON to the Company/Insert endpoint and returns the server's
        /// status. The server's value becomes irCompanyID and its message becomes returnMessage,
        /// which SaveCompany shows on failure. With beta builds the full JSON is logged; otherwise
        /// only a short entry is written.
        /// </summary>
        private bool SyncCompanyToCloud(CompanyDefinition company, ref int? irCompanyID, ref string returnMessage)
        {
            bool blnStatus = true;
            ComLibs.ComLibs clComLibs;
            string strProceduralStep = null;

            clComLibs = InitialiseComLibs();

            try
            {
                using (WebClient client = ComLibs.ComLibs.SetSecureWebClient(IRCloudUserName, APIKey, OrgSerialKey, false))
                {
                    strProceduralStep = string.Format("{0}/Company/Insert", Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);
                    string jsonString = ComLibs.ComLibs.ObjectToJSON(company);

                    if (Properties.Settings.Default.BetaVersion)
                    {
                        clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Updating / Inserting Company - Information being sent: {0}", jsonString));
                    }
                    else
                    {
                        clComLibs.WriteApplicationLogEntry(LogDirectory, "Updating / Inserting Company");
                    }

                    // UploadString with no method argument sends the body as a POST.
                    jsonString = client.UploadString(strProceduralStep, jsonString);

                    WSReturnInt32 result = ComLibs.ComLibs.JsonToObject<WSReturnInt32>(jsonString);
                    blnStatus = result.Status;

                    // Assign the IRCompanyID
                    irCompanyID = result.Value;

                    // Display the SaaS message
                    returnMessage = result.Message;
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    var error = ComLibs.ComLibs.GetError(ex.Response);
                    returnMessage = error.Message;
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while updating company details using URL {0}; Error: {1}", strProceduralStep, error.Message));
                    return false;
                }
                else
                {
                    returnMessage = ex.Message;
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while updating company details using URL {0}; Error: {1}", strProceduralStep, ex.Message));
                    return false;
                }
            }
            catch (Exception e)
            {
                blnStatus = false;
                company = null;
                returnMessage = e.Message;
            }

            return blnStatus;
        }

        /// <summary>
        /// Asks the Version/Check endpoint for the latest release with a plain WebClient and no
        /// credentials. It compares that release with the running assembly version and returns the
        /// text, whether the install is current, and the Mandatory flag. A web error returns (null,
        /// true, false), so the caller never offers an update it could not confirm.
        /// </summary>
        private (string, bool, bool) UpToDate()
        {
            bool blnStatus = true;
            Version installedVersion = Assembly.GetExecutingAssembly().GetName().Version;
            string strProceduralStep = null;
            ComLibs.ComLibs clComLibs;

            clComLibs = InitialiseComLibs();

            // Now go and load the version information from the Web Service
            try
            {
                using (var webClient = new WebClient())
                {
                    strProceduralStep = string.Format("{0}/Version/Check", Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);

                    if (Properties.Settings.Default.BetaVersion)
                    {
                        clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Downloading current application version information using URL {0}", strProceduralStep));
                    }
                    else
                    {
                        clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Checking if new release if available . . . Installed Version: {0}", installedVersion));
                    }

                    string strJson = webClient.DownloadString(strProceduralStep);

                    if (Properties.Settings.Default.BetaVersion)
                    {
                        clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("Current application version information downloaded: {0}", strJson));
                    }

                    var result = ComLibs.ComLibs.JsonToObject<WSReturnVersionInfo>(strJson);

                    // Decompose Version information into Major, Minor, Revision and Build values for comparison
                    Regex versionRegex = new Regex(@"^(?<major>(\d+))\.(?<majorRevision>(\d+))\.(?<minor>(\d+))\.(?<minorRevision>(\d+))$");

                    clComLibs.WriteApplicationLogEntry(LogDirectory, "Latest version available: " + result.Version);
                    Match m = versionRegex.Match(result.Version);
                    if (m.Success)
                    {
                        int major = !string.IsNullOrEmpty(m.Groups["major"].Value) ? Convert.ToInt32(m.Groups["major"].Value) : 0;
                        int majorRevision = !string.IsNullOrEmpty(m.Groups["majorRevision"].Value) ? Convert.ToInt32(m.Groups["majorRevision"].Value) : 0;
                        int minor = !string.IsNullOrEmpty(m.Groups["minor"].Value) ? Convert.ToInt32(m.Groups["minor"].Value) : 0;
                        int minorRevision = !string.IsNullOrEmpty(m.Groups["minorRevision"].Value) ? Convert.ToInt32(m.Groups["minorRevision"].Value) : 0;

                        // Determine is they are different or not
                        Version availableValue = new Version(major, majorRevision, minor, minorRevision);

                        // Is the available value later?
                        if (availableValue > installedVersion)
                        {
                            // A new version is available
                            blnStatus = false;
                        }
                    }

                    // Return the status
                    return (result.Version, blnStatus, result.Mandatory);
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    var error = ComLibs.ComLibs.GetError(e.Response);
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading application version details using URL {0}; Error: {1}", strProceduralStep, error.Message));
                }
                else
                {
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading application version details using URL {0}; Error: {1}", strProceduralStep, e.Message));
                }

                return (null, true, false);
            }
        }

        /// <summary>
        /// The advanced options window opens only when none of the three workers is busy. A busy
        /// save or extract gets its own explanation, while a busy login alone ignores the click
        /// without a message.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Has one of the background workers already started?
            if (!loginBW.IsBusy && !companyBW.IsBusy && !extractBW.IsBusy)
            {
                // Display the advanced options dialog
                AdvancedOptions advancedOptions = new AdvancedOptions(LogDirectory, Organisation, CompanySlots, MYOBDrivers, MYOBSTDCollections, OrgSerialKey, IRCloudUserName, APIKey);
                advancedOptions.ShowInTaskbar = false;
                advancedOptions.Owner = this;
                advancedOptions.ShowDialog();
            }
            else
            {
                if (companyBW.IsBusy)
                {
                    DisplayCancelApplicationClosingMessage(Properties.Resources.AdvancedOptions_SavingCompanyMessage);
                }

                if (extractBW.IsBusy)
                {
                    DisplayCancelApplicationClosingMessage(Properties.Resources.AdvancedOptions_ExtractCompanyFileMessage);
                }
            }
        }

        /// <summary>
        /// Cancels closing while any worker is running and shows one message per busy worker, since
        /// the work in progress cannot be cancelled part way through.
        /// </summary>
        private void frmBI4CloudConnector_Closing(object sender, CancelEventArgs e)
        {
            // Has one of the background workers already started?
            if (loginBW.IsBusy || companyBW.IsBusy || extractBW.IsBusy)
            {
                // Tell the user we cannot cancel late in the process
                if (loginBW.IsBusy)
                {
                    DisplayCancelApplicationClosingMessage(Properties.Resources.LoginMessage);
                }

                if (companyBW.IsBusy)
                {
                    DisplayCancelApplicationClosingMessage(Properties.Resources.CloseApplication_SavingCompanyMessage);
                }

                if (extractBW.IsBusy)
                {
                    DisplayCancelApplicationClosingMessage(Properties.Resources.CloseApplication_ExtractCompanyFileMessage);
                }

                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Adapts the form to the chosen product. A "SQLServer" product turns the path box into an
        /// editable connection-string field with a helper button and clears both boxes, which
        /// raises their TextChanged handlers. Other products use a read-only path with Browse, and
        /// "MYOB_AR2012" also hides the path row and moves the company name above it.
        /// </summary>
        private void cboMYOBSTDProducts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MYOBCollection = cboMYOBSTDProducts.SelectedItem as Collection;

            // Checks
            if (MYOBCollection.Version.Equals("SQLServer", StringComparison.CurrentCultureIgnoreCase))
            {
                btnConnectionStringHelp.Visibility = Visibility.Visible;
                txtAccountingFilePath.IsReadOnly = false;

                lblAccountingFilePath.Content = Properties.Resources.MSSQLConnectionString;
                tbAccountingFilePath.Text = "Build";

                // Clear the extract company name and connection string so the user can set it again
                txtAccountingFilePath.Text = null;
                txtCompanyName.Text = null;
            }
            else
            {
                btnConnectionStringHelp.Visibility = Visibility.Hidden;
                txtAccountingFilePath.IsReadOnly = true;
                lblAccountingFilePath.Content = Properties.Resources.MYOBSTDCompanyFile;
                tbAccountingFilePath.Text = "Browse";

                if (MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
                {
                    // For "MYOB_AR2012" the name moves to grid row 2 and the hidden path to row 3;
                    // other products put the path in row 2 and the name in row 3.
                    Grid.SetRow(lblCompanyName, 2);
                    Grid.SetRow(txtCompanyName, 2);
                    Grid.SetRow(lblAccountingFilePath, 3);
                    Grid.SetRow(txtAccountingFilePath, 3);
                    lblAccountingFilePath.Visibility = Visibility.Hidden;
                    txtAccountingFilePath.Visibility = Visibility.Hidden;
                }
                else
                {
                    Grid.SetRow(lblAccountingFilePath, 2);
                    Grid.SetRow(txtAccountingFilePath, 2);
                    Grid.SetRow(lblCompanyName, 3);
                    Grid.SetRow(txtCompanyName, 3);
                    lblAccountingFilePath.Visibility = Visibility.Visible;
                    txtAccountingFilePath.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Focus selects the whole text, so typing replaces the old value.
        /// </summary>
        private void txtCompanyName_GotFocus(object sender, RoutedEventArgs e)
        {
            txtCompanyName.SelectAll();
        }

        private void txtAccountingFilePath_GotFocus(object sender, RoutedEventArgs e)
        {
            txtAccountingFilePath.SelectAll();
        }

        /// <summary>
        /// Opens the connection-string help address in the same way as btnGotoIR_Click: directly
        /// first, then through "IExplore.exe", and otherwise logs the error and reports it.
        /// </summary>
        private void btnConnectionStringHelp_Click(object sender, RoutedEventArgs e)
        {
            ComLibs.ComLibs clComLibs;

            clComLibs = InitialiseComLibs();

            try
            {
                using (Process p = new Process())
                {
                    string url;
                    url = Properties.Settings.Default.ConnectionStringHelpURL;

                    p.StartInfo.FileName = url;
                    try
                    {
                        p.Start();
                    }
                    catch (Exception)
                    {
                        // No default browser
                        ProcessStartInfo pi = new ProcessStartInfo("IExplore.exe", url);
                        p.StartInfo = pi;
                        p.Start();
                    }
                }
            }
            catch (Exception exception)
            {
                clComLibs.WriteApplicationLogEntry(LogDirectory, exception.Message);
                MessageBox.Show(Properties.Resources.CannotOpenBrowserMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same enable rule as the name handlers: products other than "MYOB_AR2012" need both the
        /// path text and the name, while "MYOB_AR2012" needs only the stored path.
        /// </summary>
        private void txtAccountingFilePath_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
            {
                if (string.IsNullOrEmpty(txtAccountingFilePath.Text) || string.IsNullOrEmpty(txtCompanyName.Text))
                {
                    btnDataExtract.IsEnabled = false;
                    btnGotoIR.IsEnabled = false;
                }
                else
                {
                    btnDataExtract.IsEnabled = true;
                    btnGotoIR.IsEnabled = true;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(AccountingCompanyFilePath))
                {
                    btnDataExtract.IsEnabled = false;
                    btnGotoIR.IsEnabled = false;
                }
                else
                {
                    btnDataExtract.IsEnabled = true;
                    btnGotoIR.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Applies the enable rule when the name box loses focus, so typing a name enables
        /// extraction for products whose name is not looked up.
        /// </summary>
        private void txtCompanyName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
            {
                if (string.IsNullOrEmpty(txtAccountingFilePath.Text) || string.IsNullOrEmpty(txtCompanyName.Text))
                {
                    btnDataExtract.IsEnabled = false;
                    btnGotoIR.IsEnabled = false;
                }
                else
                {
                    btnDataExtract.IsEnabled = true;
                    btnGotoIR.IsEnabled = true;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(AccountingCompanyFilePath))
                {
                    btnDataExtract.IsEnabled = false;
                    btnGotoIR.IsEnabled = false;
                }
                else
                {
                    btnDataExtract.IsEnabled = true;
                    btnGotoIR.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Applies the same rule on every change to the name, including changes made by code such
        /// as DisplayCompanyDetails and the file chooser.
        /// </summary>
        private void txtCompanyName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!MYOBCollection.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
            {
                if (string.IsNullOrEmpty(txtAccountingFilePath.Text) || string.IsNullOrEmpty(txtCompanyName.Text))
                {
                    btnDataExtract.IsEnabled = false;
                    btnGotoIR.IsEnabled = false;
                }
                else
                {
                    btnDataExtract.IsEnabled = true;
                    btnGotoIR.IsEnabled = true;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(AccountingCompanyFilePath))
                {
                    btnDataExtract.IsEnabled = false;
                    btnGotoIR.IsEnabled = false;
                }
                else
                {
                    btnDataExtract.IsEnabled = true;
                    btnGotoIR.IsEnabled = true;
                }
            }
        }
        #endregion
        #region Sync functions
        /// <summary>
        /// True when the INI file has a FingerPrint key under the application section; the headless
        /// entry points give up or use defaults without it.
        /// </summary>
        public bool AuthFileExists()
        {
            ComLibs.ComLibs clComLibs;
            clComLibs = InitialiseComLibs();

            // Use the INI file for tokens and stop reading the scrambled
            // AUTH file
            if (clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "FingerPrint") != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Compresses the three credentials into a fingerprint and writes it to the INI file only
        /// when it differs from the stored value, so an unchanged login leaves the file untouched.
        /// </summary>
        private void WriteSyncFile(string orgSerialKey, string loginID, string apiKey)
        {
            ComLibs.ComLibs clComLibs;
            SyncParameters syncTokens;
            string fingerPrint;

            clComLibs = InitialiseComLibs();

            // Set the Sync tokens (API Key, login etc.)
            syncTokens = new SyncParameters(orgSerialKey, loginID, apiKey);

            // Check to see if they have changed
            fingerPrint = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "FingerPrint");
            string fp = DeflateSyncToken(syncTokens);
            if (!fp.Equals(fingerPrint))
            {
                // Update them in the INI file
                clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "FingerPrint", DeflateSyncToken(syncTokens));
            }
        }

        /// <summary>
        /// Restores the credentials from the FingerPrint key. The key must exist, because
        /// Convert.FromBase64String throws on null; SilentSync and GetPollInterval test
        /// AuthFileExists first.
        /// </summary>
        private SyncParameters ReadSyncFile()
        {
            ComLibs.ComLibs clComLibs;
            string fingerPrint;

            clComLibs = InitialiseComLibs();

            // Read the FingerPrint value from the INI file
            fingerPrint = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "FingerPrint");
            return InflateSyncToken(fingerPrint);
        }

        #region Silent sync's
        /// <summary>
        /// Headless extract of every used company. It reads the tuning values, creates the folders,
        /// restores and checks the credentials, and downloads the organisation, products and slots.
        /// It then holds the INI lock while it extracts each company in slot order. Every false
        /// return happens before the lock is taken, and the method returns true once the loop ends.
        /// </summary>
        public bool SilentSync(TaskbarIcon tb = null)
        {
            // Initialise variables
            string strError = null;
            CompanySlots = new List<CompanySlotInformation>();
            MYOBSTDCollections = new List<Collection>();
            MYOBDrivers = new List<string>();
            ComLibs.ComLibs.FailureReason failureReason = ComLibs.ComLibs.FailureReason.None;
            ComLibs.ComLibs clComLibs;
            
            clComLibs = InitialiseComLibs();

            // Initialise the default APIMaxRecords size
            List<int> apiMaxRecords = new List<int>() { 1000, 800, 600, 400, 200, 100, 50, 25 };
            int apiTimeout = 100;
            int maxRetryCount = 5;

            // Check for a value in the INI file
            var iniMaxRecords = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APIMaxRecords");
            if (!string.IsNullOrEmpty(iniMaxRecords))
            {
                // Clear the list
                apiMaxRecords = new List<int>();

                // Load up the apiMaxRecords
                foreach (string item in iniMaxRecords.Split(','))
                {
                    apiMaxRecords.Add(Convert.ToInt32(item));
                }
            }

            // Check for an API timeout in the INI file
            var iniApiTimeout = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APITimeout");
            if (!string.IsNullOrEmpty(iniApiTimeout))
            {
                if (!int.TryParse(iniApiTimeout, out apiTimeout))
                {
                    apiTimeout = 100;
                }
            }

            // Check for a retry count in the INI file
            var iniMaxRetryCount = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "MaxRetryCount");
            if (!string.IsNullOrEmpty(iniMaxRetryCount))
            {
                if (!int.TryParse(iniMaxRetryCount, out maxRetryCount))
                {
                    maxRetryCount = 5;
                }
            }

            // If a systray object is passed use it to display information
            if (tb != null)
            {
                // Without an icon the status events are still handled, but no balloon tips are
                // shown.
                TaskbarIcon = tb;
            }

            // Initialise directories
            CreateDirectories();

            // Make sure auth file exists and jump ship if it doesn't
            if (!AuthFileExists())
            {
                // Give up
                return false;
            }

            // Read the finger print
            SyncParameters authParameters = ReadSyncFile();

            // Confirm login
            if (!CanLogIn(authParameters.APIKey, authParameters.OrgSerialKey, authParameters.LoginID, tb != null ? "Poll" : "SilentSync", false))
            {
                // Give up
                return false;
            }

            // Get the organisation details from the server
            var organisationResponse = GetSAASOrganisation();
            if (!organisationResponse.Item1)
            {
                // Give up
                return false;
            }
            Organisation = organisationResponse.Item3;
            
            // Figure out if its advanced mode
            if (Organisation.AdvancedDB.HasValue)
            {
                if (Convert.ToBoolean(Organisation.AdvancedDB))
                {
                    AdvancedDB = true;
                }
            }

            // Advanced or Standard?
            EnumerateMYOBDrivers(string.IsNullOrEmpty(Organisation.ODBCCountyCode) ? Organisation.OrganisationCountryCode : Organisation.ODBCCountyCode, AdvancedDB);

            if (AdvancedDB)
            {
                // Get the list of Advanced Distributions
                var (gotProducts, message, products) = GetAdvancedProducts(DisplayAllProducts ? string.Empty : Organisation.OrganisationCountryCode);
                if (!gotProducts)
                {
                    // Give up - reached polling interval
                    return false;
                }
                MYOBSTDCollections = products;
            }
            else
            {
                // Get the list of STD Products
                var (gotProducts, message, products) = GetSTDMYOBProducts(Organisation.OrganisationCountryCode);
                if (!gotProducts)
                {
                    // Give up - reached polling interval
                    return false;
                }
                MYOBSTDCollections = products;
            }

            // Read the Company slots from the server
            var (gotSlots, _, companySlots) = clComLibs.GetCompanySlotInformation(LogDirectory, Organisation.OrganisationID, Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, APIKey, IRCloudUserName);
            if (!gotSlots)
            {
                return false;
            }
            CompanySlots = companySlots;

            // Turn on lock
            clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync", "Y");

            // Extract and Upload companies
            for (int i = 0; i < CompanySlots.Count; i++)
            {
                if (CompanySlots[i].Used)
                {
                    var company = CompanySlots[i].Company;
                    
                    // ARL companies are not synced silently
                    if (company.DBType.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }

                    if (company.DBType.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // STD
                        // Confirm company file exists
                        if (!File.Exists(company.AccountingPath))
                        {
                            continue;
                        }

                        // Check login
                        if (!clComLibs.CanLogInMYOBFile(company.AccountingPath, string.IsNullOrEmpty(company.AccountingUserName) ? Properties.Settings.Default.DefaultMYOBAdministratorUserName : company.AccountingUserName, company.AccountingPassword, company.AccountingType, ref failureReason, ref strError))
                        {
                            // Was this a login issue?
                            switch (failureReason)
                            {
                                case ComLibs.ComLibs.FailureReason.InvalidCredentials:
                                    continue;
                                case ComLibs.ComLibs.FailureReason.InvalidDriver:
                                    continue;
                                case ComLibs.ComLibs.FailureReason.UnknownError:
                                    continue;
                            }
                        }
                    }

                    // Set the IRDB Template
                    company.AccountingIRDBExportTemplate = Path.Combine(ApplicationPath, "irdbTemplates", clComLibs.GetIRDBtemplateName(Organisation, company));

                    // Create a new instance of the Extract class
                    Extract.Extract clExtract = InitialiseExtract(IRCloudUserName, APIKey, Organisation, company, LogDirectory);

                    // Add event handlers
                    clExtract.DisplayApplicationStatus += new EventHandler(e_DisplayApplicationStatus);
                    clExtract.DisplayExtractStatus += new EventHandler(e_DisplayExtractStatus);
                    clExtract.ExtractComplete += new EventHandler(e_ExtractComplete);
                    clExtract.ExtractEndTime += new EventHandler(e_ExtractEndTime);
                    clExtract.ExtractStatus += new EventHandler(e_ExtractStatus);
                    clExtract.InExtract += new EventHandler(e_InExtract);
                    clExtract.InUpload += new EventHandler(e_InUpload);
                    clExtract.UploadEndTime += new EventHandler(e_UploadEndTime);
                    clExtract.UploadStartTime += new EventHandler(e_UploadStartTime);
                    clExtract.DisplayMessageBox += new EventHandler((sender, eventArgs) => DisplayMessageBox(sender as MessageBoxData));

                    // Get the start time
                    ExtractStartTime = DateTime.Now;

                    // Start the extract process
                    clExtract.DoExtract(Convert.ToInt32(company.CompanyID), ExtractStartTime, ref strError, true, String.Format("{0} NOPROMPT", company.CompanyCountry), tb != null, null, false, apiMaxRecords, apiTimeout, maxRetryCount);
                }
            }

            // Remove lock
            clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync", "N");
            return true;
        }

        /// <summary>
        /// Shows each application status message from a headless extract as an information balloon,
        /// but only when a taskbar icon is set.
        /// </summary>
        private void e_DisplayApplicationStatus(object sender, EventArgs e)
        {
            if (TaskbarIcon != null)
            {
                TaskbarIcon.ShowBalloonTip(
                    IXLAVO.Properties.Resources.ApplicationName,
                    sender as string, BalloonIcon.Info);
            }
        }

        private void e_DisplayExtractStatus(object sender, EventArgs e)
        {
            if (TaskbarIcon != null)
            {

            }
        }

        /// <summary>
        /// The e_ handlers below copy sender values into the same shared fields as the extract_
        /// handlers, treating a null sender as false or as no time.
        /// </summary>
        private void e_ExtractComplete(object sender, EventArgs e)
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

        private void e_ExtractEndTime(object sender, EventArgs e)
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

        private void e_ExtractStatus(object sender, EventArgs e)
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

        private void e_InUpload(object sender, EventArgs e)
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

        private void e_InExtract(object sender, EventArgs e)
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

        private void e_UploadStartTime(object sender, EventArgs e)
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

        private void e_UploadEndTime(object sender, EventArgs e)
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
        #endregion

        /// <summary>
        /// Writes the JSON of the tokens as UTF-8 through a GZip stream and returns the bytes in
        /// Base64. The inner usings must end first so GZip writes its final block. Closing also
        /// disposes the MemoryStream, but ToArray still returns its contents afterwards.
        /// </summary>
        private string DeflateSyncToken(SyncParameters syncTokens)
        {
            // Compress the SyncParameters object to a string
            using (var memoryStream = new MemoryStream())
            {
                using (var stream = new GZipStream(memoryStream, CompressionMode.Compress, false))
                {
                    using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                    {
                        writer.Write(ComLibs.ComLibs.ObjectToJSON(syncTokens));
                    }
                }
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Reverses DeflateSyncToken: Base64 to bytes, GZip decompression, then JSON to
        /// SyncParameters. StreamWriter with Encoding.UTF8 writes a byte-order mark, and this
        /// reader detects and skips it before parsing.
        /// </summary>
        private SyncParameters InflateSyncToken(string fingerPrint)
        {
            using (var memoryStream = new MemoryStream(Convert.FromBase64String(fingerPrint)))
            {
                using (var stream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true))
                    {
                        return ComLibs.ComLibs.JsonToObject<SyncParameters>(reader.ReadToEnd());
                    }
                }
            }
        }

        /// <summary>
        /// Checks the stored fingerprint credentials with the "poll" type; on success CanLogIn also
        /// copies them into the credential fields.
        /// </summary>
        public bool CanLogIn()
        {
            // Initialise variables
            SyncParameters syncTokens;

            syncTokens = ReadSyncFile();

            // Confirm login
            if (!CanLogIn(syncTokens.APIKey, syncTokens.OrgSerialKey, syncTokens.LoginID, "poll", false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calls the Account/Access endpoint with the given credentials and a login type, which
        /// becomes "Unknown" when empty. Web errors are logged and return false, so an unreachable
        /// server and refused credentials give the same answer.
        /// </summary>
        private bool CanLogIn(string apiKey, string orgSerialKey, string loginID, string loginType, bool log)
        {
            string strProceduralStep = null;
            ComLibs.ComLibs clComLibs;

            clComLibs = InitialiseComLibs();
            if (string.IsNullOrEmpty(loginType))
            {
                loginType = "Unknown";
            }

            strProceduralStep = string.Format("{0}/Account/Access?type={1}", Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, loginType);

            try
            {
                using (WebClient client = ComLibs.ComLibs.SetSecureWebClient(loginID, apiKey, orgSerialKey, log))
                {
                    // The Access endpoint returns a bare JSON boolean, which becomes the result of
                    // the login check. On success the checked values become the credential fields
                    // that the later server calls use.
                    bool blnLoggedIn = JsonConvert.DeserializeObject<bool>(client.DownloadString(strProceduralStep));
                    if (blnLoggedIn)
                    {
                        APIKey = apiKey;
                        IRCloudUserName = loginID;
                        OrgSerialKey = orgSerialKey;
                    }

                    return blnLoggedIn;
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    var error = ComLibs.ComLibs.GetError(e.Response);
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading organisation details using URL {0}; Error: {1}", strProceduralStep, error.Message));
                }
                else
                {
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading organisation details using URL {0}; Error: {1}", strProceduralStep, e.Message));
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the server's polling interval in minutes, with true. Without a fingerprint,
        /// after a failed login or after a web error, it returns the PollPeriodMinutes setting,
        /// with false.
        /// </summary>
        public (bool, int) GetPollInterval()
        {
            ComLibs.ComLibs clComLibs;
            SyncParameters authParameters;

            clComLibs = InitialiseComLibs();

            // Make sure auth file exists and jump ship if it doesn't
            if (!AuthFileExists())
            {
                // Use the default
                return (false, Properties.Settings.Default.PollPeriodMinutes);
            }

            // Initialise logging area
            CreateDirectories();

            // Read the finger print
            authParameters = ReadSyncFile();

            // Confirm login
            if (!CanLogIn(authParameters.APIKey, authParameters.OrgSerialKey, authParameters.LoginID, "Poll", false))
            {
                // Use the default
                return (false, Properties.Settings.Default.PollPeriodMinutes);
            }

            // Request the pollInterval
            string strProceduralStep = string.Format("{0}/Account/Poll/Interval", Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);

            try
            {
                using (WebClient client = ComLibs.ComLibs.SetSecureWebClient(authParameters.LoginID, authParameters.APIKey, authParameters.OrgSerialKey, true))
                {
                    return (true, JsonConvert.DeserializeObject<int>(client.DownloadString(strProceduralStep)));
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    var error = ComLibs.ComLibs.GetError(e.Response);
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading organisation details using URL {0}; Error: {1}", strProceduralStep, error.Message));
                }
                else
                {
                    clComLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while downloading organisation details using URL {0}; Error: {1}", strProceduralStep, e.Message));
                }

                // Taking the default
                return (false, Properties.Settings.Default.PollPeriodMinutes);
            }
        }

        /// <summary>
        /// Returns false when there is no fingerprint or when the INI "Sync" key reads "Y" in any
        /// case; otherwise true. Unlike the other INI reads, the path is the setting as given, not
        /// combined with ApplicationPath.
        /// </summary>
        public bool CheckPollingStatus()
        {
            bool blnOk = true;
            ComLibs.ComLibs clComLibs;

            clComLibs = InitialiseComLibs();

            // Make sure auth file exists and jump ship if it doesn't
            if (!AuthFileExists())
            {
                blnOk = false;
            }

            // Check for existing sync job
            if (clComLibs.ReadINIFile(IXLAVO.Properties.Settings.Default.SettingsINIFile, IXLAVO.Properties.Resources.ApplicationName, "Sync") != null)
            {
                if (clComLibs.ReadINIFile(IXLAVO.Properties.Settings.Default.SettingsINIFile, IXLAVO.Properties.Resources.ApplicationName, "Sync").Equals("Y", StringComparison.CurrentCultureIgnoreCase))
                {
                    blnOk = false;
                }
            }

            return blnOk;
        }

        /// <summary>
        /// Headless run of the server's queued jobs. After the usual login, organisation, product
        /// and slot steps, it fetches the pending list. For each "EXTRACT" job whose CompanyID
        /// matches a slot, it logs the start, holds the INI lock, checks standard files, extracts
        /// and releases the lock. Jobs of other types, or for unknown companies, are passed over,
        /// and any exception ends the whole run with a log entry.
        /// </summary>
        public void CheckPendingJobs(object tb)
        {
            // Initialise variables
            string strError = null;
            WSReturnETL_DesktopList result = new WSReturnETL_DesktopList();
            CompanySlots = new List<CompanySlotInformation>();
            MYOBSTDCollections = new List<Collection>();
            MYOBDrivers = new List<string>();
            ComLibs.ComLibs.FailureReason failureReason = ComLibs.ComLibs.FailureReason.None;
            ComLibs.ComLibs clComLibs = InitialiseComLibs();
            // The argument is cast with "as", so anything other than a TaskbarIcon gives null.
            TaskbarIcon taskBar = tb as TaskbarIcon;

            // Initialise the default APIMaxRecords size
            List<int> apiMaxRecords = new List<int>() { 1000, 800, 600, 400, 200, 100, 50, 25 };
            int apiTimeout = 100;
            int maxRetryCount = 5;

            // Check for a value in the INI file
            var iniMaxRecords = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APIMaxRecords");
            if (!string.IsNullOrEmpty(iniMaxRecords))
            {
                // Clear the list
                apiMaxRecords = new List<int>();

                // Load up the apiMaxRecords
                foreach (string item in iniMaxRecords.Split(','))
                {
                    apiMaxRecords.Add(Convert.ToInt32(item));
                }
            }

            // Check for an API timeout in the INI file
            var iniApiTimeout = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APITimeout");
            if (!string.IsNullOrEmpty(iniApiTimeout))
            {
                if (!int.TryParse(iniApiTimeout, out apiTimeout))
                {
                    apiTimeout = 100;
                }
            }

            // Check for a retry count in the INI file
            var iniMaxRetryCount = clComLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "MaxRetryCount");
            if (!string.IsNullOrEmpty(iniMaxRetryCount))
            {
                if (!int.TryParse(iniMaxRetryCount, out maxRetryCount))
                {
                    maxRetryCount = 5;
                }
            }

            // Initialise directories
            CreateDirectories();

            // Read the finger print
            SyncParameters fingerPrint = ReadSyncFile();

            // Confirm login - checks for valid login and version check
            if (!CanLogIn(fingerPrint.APIKey, fingerPrint.OrgSerialKey, fingerPrint.LoginID, "Poll", false))
            {
                return;
            }

            // Get the organisation details from the server
            var (gotOrganisation, _, organisation) = GetSAASOrganisation();
            if (!gotOrganisation)
            {
                // Give up
                return;
            }
            Organisation = organisation;

            // Figure out if its advanced
            if (Organisation.AdvancedDB.HasValue)
            {
                if (Convert.ToBoolean(Organisation.AdvancedDB))
                {
                    AdvancedDB = true;
                }
            }

            // Advanced or Standard?
            if (AdvancedDB)
            {
                // Get the list of Advanced Distributions
                var (gotProducts, message, products) = GetAdvancedProducts(DisplayAllProducts ? string.Empty : organisation.OrganisationCountryCode);
                if (!gotProducts)
                {
                    // Reached polling interval - taking the default
                    return;
                }
                MYOBSTDCollections = products;
            }
            else
            {
                // Get the list of STD Products
                var (gotProducts, message, products) = GetSTDMYOBProducts(organisation.OrganisationCountryCode);
                if (!gotProducts)
                {
                    // Reached polling interval - taking the default
                    return;
                }
                MYOBSTDCollections = products;
            }

            // Read the Company slots from the server
            (bool Status, string Message, List<CompanySlotInformation> companySlots) slotResult;
            // The slot lookup uses the fields that the CanLogIn call above set from the fingerprint.
            slotResult = clComLibs.GetCompanySlotInformation(LogDirectory, organisation.OrganisationID, Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, APIKey, IRCloudUserName);
            if (!slotResult.Status)
            {
                return;
            }
            CompanySlots = slotResult.companySlots;

            try
            {
                // Check for pending jobs
                string strProceduralStep = string.Format("{0}/Poll/Pending?pollType=L&dryRun=false", Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);

                using (WebClient client = ComLibs.ComLibs.SetSecureWebClient(IRCloudUserName, APIKey, OrgSerialKey, true))
                {
                    string strJSON = client.DownloadString(strProceduralStep);

                    result = ComLibs.ComLibs.JsonToObject<WSReturnETL_DesktopList>(strJSON);
                }

                // Any Desktop Operations?
                if (result.Status)
                {
                    // Check the Pending list for pending Operation
                    foreach (ETL_Desktop desktopOp in result.Value)
                    {
                        // Start and failure records go through this clone, while DoExtract
                        // receives the original operation.
                        var desktopOpClone = desktopOp.Clone();
                        if (desktopOp.OperationType.Equals("EXTRACT", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Does the company exist?
                            if (CompanySlots.Exists(cs => cs.Company.CompanyID == desktopOp.CompanyID))
                            {
                                // Select the Company
                                CompanyDefinition operationCompany = CompanySlots.First(cs => cs.Company.CompanyID == desktopOp.CompanyID).Company;
                                
                                // Perform an extract on the company for the user
                                Extract.Extract clExtract = InitialiseExtract(IRCloudUserName, APIKey, Organisation, operationCompany, LogDirectory);

                                // Add event handlers
                                clExtract.DisplayApplicationStatus += new EventHandler(e_DisplayApplicationStatus);
                                clExtract.DisplayExtractStatus += new EventHandler(e_DisplayExtractStatus);
                                clExtract.ExtractComplete += new EventHandler(e_ExtractComplete);
                                clExtract.ExtractEndTime += new EventHandler(e_ExtractEndTime);
                                clExtract.ExtractStatus += new EventHandler(e_ExtractStatus);
                                clExtract.InExtract += new EventHandler(e_InExtract);
                                clExtract.InUpload += new EventHandler(e_InUpload);
                                clExtract.UploadEndTime += new EventHandler(e_UploadEndTime);
                                clExtract.UploadStartTime += new EventHandler(e_UploadStartTime);
                                clExtract.DisplayMessageBox += new EventHandler((sender, eventArgs) => DisplayMessageBox(sender as MessageBoxData));

                                // Pass in the Operation
                                desktopOpClone.DateStarted = DateTime.Now;

                                // Lock the machine
                                clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync", "Y");
                                clExtract.LogDesktopOperationStart(ref desktopOpClone, Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref strError);

                                if (operationCompany.DBType.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // Check file
                                    if (!File.Exists(operationCompany.AccountingPath))
                                    {
                                        // Mark completed
                                        desktopOpClone.OperationSuccessful = false;
                                        desktopOpClone.DateCompleted = DateTime.Now;
                                        desktopOpClone.OperationMessage = $"Company file '{operationCompany.AccountingPath}' not found";

                                        // Log operation complete
                                        clExtract.LogDesktopOperationComplete(ref desktopOpClone, Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref strError);
                                        clComLibs.WriteApplicationLogEntry(LogDirectory, desktopOpClone.OperationMessage);

                                        // Unlock
                                        clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync", "N");
                                        continue;
                                    }

                                    // Check Login
                                    if (!clComLibs.CanLogInMYOBFile(operationCompany.AccountingPath, string.IsNullOrEmpty(operationCompany.AccountingUserName) ? Properties.Settings.Default.DefaultMYOBAdministratorUserName : operationCompany.AccountingUserName, operationCompany.AccountingPassword, operationCompany.AccountingType, ref failureReason, ref strError))
                                    {
                                        // Was this a login issue?
                                        switch (failureReason)
                                        {
                                            case ComLibs.ComLibs.FailureReason.InvalidCredentials:
                                                // Mark completed
                                                desktopOpClone.OperationSuccessful = false;
                                                desktopOpClone.DateCompleted = DateTime.Now;
                                                desktopOpClone.OperationMessage = "Invalid MYOB administrator password";

                                                // Log operation complete
                                                clExtract.LogDesktopOperationComplete(ref desktopOpClone, Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref strError);
                                                clComLibs.WriteApplicationLogEntry(LogDirectory, desktopOpClone.OperationMessage);

                                                // Unlock
                                                clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync", "N");
                                                continue;
                                            case ComLibs.ComLibs.FailureReason.InvalidDriver:
                                                // Mark completed
                                                desktopOpClone.OperationSuccessful = false;
                                                desktopOpClone.DateCompleted = DateTime.Now;
                                                desktopOpClone.OperationMessage = $"Invalid ODBC Driver";

                                                // Log operation complete
                                                clExtract.LogDesktopOperationComplete(ref desktopOpClone, Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref strError);
                                                clComLibs.WriteApplicationLogEntry(LogDirectory, desktopOpClone.OperationMessage);

                                                // Unlock
                                                clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync", "N");
                                                continue;
                                            case ComLibs.ComLibs.FailureReason.UnknownError:
                                                // Mark completed
                                                desktopOpClone.OperationSuccessful = false;
                                                desktopOpClone.DateCompleted = DateTime.Now;
                                                desktopOpClone.OperationMessage = $"Unknown reason: ({strError})";

                                                // Log operation complete
                                                clExtract.LogDesktopOperationComplete(ref desktopOpClone, Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL, ref strError);
                                                clComLibs.WriteApplicationLogEntry(LogDirectory, desktopOpClone.OperationMessage);

                                                // Unlock
                                                clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync", "N");
                                                continue;
                                        }
                                    }
                                }

                                // Set the IRDB Template
                                operationCompany.AccountingIRDBExportTemplate = Path.Combine(ApplicationPath, "irdbTemplates", clComLibs.GetIRDBtemplateName(Organisation, operationCompany));

                                // Start the company job
                                ExtractStartTime = DateTime.Now;
                                // Start and end balloons name the company through the
                                // SilentStartingCompanyExtract and SilentCompanyExtractComplete
                                // resource formats.
                                taskBar.ShowBalloonTip(IXLAVO.Properties.Resources.ApplicationName, string.Format(Properties.Resources.SilentStartingCompanyExtract, operationCompany.CompanyName), BalloonIcon.Info);

                                // Start the extract process
                                clExtract.DoExtract(Convert.ToInt32(operationCompany.CompanyID), ExtractStartTime, ref strError, true, String.Format("{0} NOPROMPT", operationCompany.CompanyCountry), tb != null, desktopOp, false, apiMaxRecords, apiTimeout, maxRetryCount);

                                // Unlock
                                clComLibs.UpdateINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync", "N");

                                // Display complete
                                taskBar.ShowBalloonTip(IXLAVO.Properties.Resources.ApplicationName, string.Format(Properties.Resources.SilentCompanyExtractComplete, operationCompany.CompanyName), BalloonIcon.Info);
                            }
                        }
                    }
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    var error = ComLibs.ComLibs.GetError(e.Response);
                    clComLibs.WriteApplicationLogEntry(LogDirectory, error.Message);
                }
                else
                {
                    clComLibs.WriteApplicationLogEntry(LogDirectory, e.Message);
                }
            }
            catch (Exception e)
            {
                clComLibs.WriteApplicationLogEntry(LogDirectory, e.Message);
            }
        }

        /// <summary>
        /// Checks the fingerprint credentials with the "Poll" type, then posts an empty body to the
        /// Poll/Reset endpoint. It returns true when the post completes; a web error is logged
        /// through WriteLogEntry and returns false.
        /// </summary>
        public bool ResetJobs()
        {
            // Read the finger print
            SyncParameters fingerPrint = ReadSyncFile();

            string strProceduralStep = string.Format("{0}/Poll/Reset", Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL);

            // Confirm login - checks for valid login and version check
            if (!CanLogIn(fingerPrint.APIKey, fingerPrint.OrgSerialKey, fingerPrint.LoginID, "Poll", false))
            {
                return false;
            }

            try
            {
                using (WebClient client = ComLibs.ComLibs.SetSecureWebClient(fingerPrint.LoginID, fingerPrint.APIKey, fingerPrint.OrgSerialKey, false))
                {
                    client.UploadString(strProceduralStep, "POST", string.Empty);
                    return true;
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    var error = ComLibs.ComLibs.GetError(ex.Response);
                    WriteLogEntry(error.Message);
                }
                else
                {
                    WriteLogEntry(ex.Message);
                }

                return false;
            }
        }
        #endregion
    }
}
