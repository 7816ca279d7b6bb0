/*
 * Backs the window that edits or syncs one company slot at a time. The constructor only stores its
 * inputs. Loaded wires the two background workers and the timer, fills the product list and reads
 * the slots again, and RefreshCompanySlots draws one row per slot and routes each row's Edit and
 * Sync events here. Edit works on a clone held in EditedCompany, and a successful save redraws the
 * rows and may go straight on to Sync. Sync runs an Extract on a worker whose events write shared
 * flags and times, which the timer and DisplayExtractStatusInformation read on the UI thread. Rows
 * are disabled while an edit or extract is in progress, so only one company is ever handled at
 * once.
 */
using IXLAVO.User_Controls;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using ETLLib;

namespace IXLAVO
{
    using ComLibs;

    /// <summary>
    /// Lists every company slot as a ucCompany row. A row's Edit changes that company and saves
    /// it to the server (Company/Insert); its Sync extracts the company as ExtractCompanies does.
    /// </summary>
    public partial class AdvancedOptions : Window
    {
        /// <summary>
        /// Lets DisplayApplicationStatusInformation re-invoke itself through the Dispatcher when it
        /// is called off the UI thread.
        /// </summary>
        private delegate void DisplayApplicationStatusInformationDelegate(string message);
        /// <summary>
        /// The same role for DisplayExtractStatusInformation.
        /// </summary>
        private delegate void DisplayExtractStatusInformationDelegate(string duration);

        /// <summary>
        /// The INI file and the irdbTemplates folder are both found under this folder.
        /// </summary>
        private string ApplicationPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
        /// <summary>
        /// The server base for the slot read and the save; the Extract built in InitialiseExtract
        /// gets both live and Dev addresses instead.
        /// </summary>
        private string WSURL { get { return Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL; } }
        private ETL_LogDirectory LogDirectory { get; set; }
        private OrganisationDefinition Organisation { get; set; }
        private List<CompanySlotInformation> CompanySlots { get; set; }
        private List<string> MYOBDrivers { get; set; }
        private List<Collection> MYOBSTDCollections { get; set; }
        /// <summary>
        /// Sent as X-OrgSerialKey when saving; the slot read in RefreshCompanySlots sends
        /// Organisation.OrganisationID in that header instead.
        /// </summary>
        private string OrgSerialKey { get; set; }
        private string IRCloudUserName { get; set; }
        private string APIKey { get; set; }

        /// <summary>
        /// The copy of the company being edited; the row keeps its own until the save succeeds.
        /// </summary>
        private CompanyDefinition EditedCompany { get; set; }
        /// <summary>
        /// Starts as the edited company's password and is replaced by the AccountRight Live
        /// chooser; the save keeps it only for AccountRight Live products.
        /// </summary>
        private string AccountingPassword { get; set; }
        /// <summary>
        /// The driver that GetCompanyName opened the chosen file with; the save keeps it as
        /// AccountingType only for MYOB_STD.
        /// </summary>
        private string MYOBDriver { get; set; }
        /// <summary>
        /// Written by saveBW_DoWork on the worker thread and read by saveBW_RunWorkerCompleted,
        /// which runs only after DoWork has finished.
        /// </summary>
        private string SaveMessage { get; set; }

        /// <summary>
        /// Set by both Edit and Sync; during an extract its ArrayIndex picks the row that
        /// DisplayExtractStatusInformation updates.
        /// </summary>
        private CompanyDetail SelectedCompanyDetail { get; set; }
        /// <summary>
        /// These flags and times are written by Extract's event handlers on the worker thread and
        /// read by ExtractTimer_Tick on the UI thread; only ExtractStartTime is set here, before
        /// the worker starts.
        /// </summary>
        private bool InExtract { get; set; }
        private bool InUpload { get; set; }
        private bool ExtractComplete { get; set; }
        private bool ExtractStatus { get; set; }
        private DateTime? ExtractStartTime { get; set; }
        private DateTime? ExtractEndTime { get; set; }
        private DateTime? UploadStartTime { get; set; }
        private DateTime? UploadEndTime { get; set; }

        /// <summary>
        /// The handlers for these three are attached in the Loaded handler, not in the constructor.
        /// </summary>
        private readonly BackgroundWorker saveBW = new BackgroundWorker();
        private readonly BackgroundWorker extractBW = new BackgroundWorker();
        private readonly DispatcherTimer ExtractTimer = new DispatcherTimer();

        /// <summary>
        /// The slots passed in are shown only if the server read in the Loaded handler is not done
        /// or fails to replace them.
        /// </summary>
        public AdvancedOptions(ETL_LogDirectory logDirectory, OrganisationDefinition organisation, List<CompanySlotInformation> slots, List<string> myobDrivers, List<Collection> myobSTDCollections, string orgSerialKey, string userName, string apiKey)
        {
            LogDirectory = logDirectory;
            Organisation = organisation;
            CompanySlots = slots;
            MYOBDrivers = myobDrivers;
            MYOBSTDCollections = myobSTDCollections;
            OrgSerialKey = orgSerialKey;
            IRCloudUserName = userName;
            APIKey = apiKey;

            InitializeComponent();
        }

        /// <summary>
        /// A new ComLibs is built from the settings on every call; its constructor only stores
        /// values, so this is cheap. The last argument is null, so its paths fall back to the
        /// application base directory.
        /// </summary>
        private ComLibs InitialiseComLibs()
        {
            return new ComLibs(Assembly.GetExecutingAssembly().GetName().Name, Properties.Resources.ApplicationName, Properties.Settings.Default.MYOBProviderModel, Properties.Settings.Default.MYOBConnectionString, Properties.Settings.Default.MYOBConnectionStringNoPrompt, Properties.Settings.Default.MYOBODBCDriverSignature, Properties.Settings.Default.IRDBImportConnectionString, Properties.Settings.Default.IRDBTemplate, Properties.Settings.Default.CustomSQLTemplate, Properties.Settings.Default.AdvancedIRDBTemplate, Properties.Settings.Default.BIForMYOBParentURL, Properties.Settings.Default.MYOBInvalidODBCDriverMessage, Properties.Settings.Default.MYOBInvalidLoginDriverMessage, Properties.Resources.CannotCreateDirectoryMessage, Properties.Resources.CannotDownloadExtractTemplateMessage, Properties.Resources.InvalidCompanyFileConnection, Properties.Resources.NoCompanyFileDataDownloaded, Properties.Resources.NoCompanyFilesFound, Properties.Resources.InvalidCountryMessage, Properties.Settings.Default.BetaVersion, Properties.Settings.Default.DevBIForMYOBParentURL, Globals.DevServerMode, Globals.CountrySubstitutions, Properties.Settings.Default.SettingsINIFile, Properties.Resources.ApplicationName, null);
        }

        /// <summary>
        /// The same Extract as ExtractCompanies builds: the INI APIBaseURI, else ARLBaseURI, is the
        /// AccountRight Live address.
        /// </summary>
        private Extract InitialiseExtract(CompanyDefinition company)
        {
            // The path is already absolute here, so the Path.Combine inside ReadINIFile leaves it
            // unchanged.
            string ARLBaseURI = InitialiseComLibs().ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APIBaseURI");
            if (String.IsNullOrEmpty(ARLBaseURI))
            {
                ARLBaseURI = Properties.Settings.Default.ARLBaseURI;
            }

            // The INI override or the ARLBaseURI setting is passed as the last argument.
            return new Extract(Assembly.GetExecutingAssembly().GetName().Name, Properties.Resources.ApplicationName, IRCloudUserName, APIKey, Organisation, company, LogDirectory, Properties.Settings.Default.BIForMYOBWSURL, Properties.Settings.Default.UploadFileWSURL, Properties.Settings.Default.MYOBProviderModel, Properties.Settings.Default.MYOBConnectionString, Properties.Settings.Default.MYOBConnectionStringNoPrompt, Properties.Settings.Default.MYOBODBCDriverSignature, Properties.Settings.Default.IRDBImportConnectionString, Properties.Settings.Default.IRDBTemplate, Properties.Settings.Default.AdvancedIRDBTemplate, Properties.Settings.Default.BIForMYOBParentURL, Properties.Settings.Default.Force32BitLoad, Properties.Settings.Default.SQLServer_SchemaDB, Properties.Settings.Default.CustomSQLTemplate, Properties.Settings.Default.CopyDB, Properties.Settings.Default.CompressExtract, Properties.Settings.Default.PasswordProtectExtract, Properties.Settings.Default.MYOBInvalidODBCDriverMessage, Properties.Settings.Default.MYOBInvalidLoginDriverMessage, Properties.Resources.CannotCreateDirectoryMessage, Properties.Resources.CannotDownloadExtractTemplateMessage, Properties.Resources.InvalidCompanyFileConnection, Properties.Resources.CannotCopyFileError, Properties.Resources.CannotDeleteFileMessage, Properties.Resources.CannotMoveFileMessage, Properties.Resources.CompanyFileNotFound, Properties.Resources.CopyAccountingDB, Properties.Resources.ExtractingDataMessage, Properties.Resources.InvalidCompanyFile, Properties.Resources.InvalidPayrollFile, Properties.Resources.NoCompanyFileDataDownloaded, Properties.Resources.NoCompanyFilesFound, Properties.Resources.SilentCompanyExtractComplete, Properties.Resources.SilentExtractComplete, Properties.Resources.SilentStartingCompanyExtract, Properties.Resources.UploadingExtractMessage, Properties.Resources.VerifyingUploadMessage, Properties.Resources.SchedulePostProcessingMessage, Properties.Resources.InvalidCountryMessage, Properties.Settings.Default.BetaVersion, Properties.Settings.Default.DevBIForMYOBWSURL, Properties.Settings.Default.DevUploadFileWSURL, Properties.Settings.Default.DevBIForMYOBParentURL, Globals.DevServerMode, Globals.CountrySubstitutions, Properties.Settings.Default.SettingsINIFile, Properties.Resources.ApplicationName, null, Properties.Settings.Default.LowPriorityImport, ARLBaseURI);
        }

        private void frmBI4CloudConnectorAdvancedOptions_Loaded(object sender, RoutedEventArgs e)
        {
            saveBW.DoWork += saveBW_DoWork;
            saveBW.RunWorkerCompleted += saveBW_RunWorkerCompleted;
            extractBW.DoWork += extractBW_DoWork;
            extractBW.RunWorkerCompleted += extractBW_RunWorkerCompleted;
            ExtractTimer.Tick += ExtractTimer_Tick;
            // The setting is in seconds: TimeSpan(0, 0, 1) gives one tick a second.
            ExtractTimer.Interval = new TimeSpan(0, 0, Properties.Settings.Default.TimerTickInterval);

            foreach (Collection collection in MYOBSTDCollections)
            {
                // The list holds these Collection objects themselves, and c_EditButtonPressed
                // selects one of them by CollectionID.
                cboMYOBSTDProducts.Items.Add(collection);
            }

            // The slots handed in may be empty placeholders, so they are always read again.
            if (!RefreshCompanySlots(new CompanySlotRefreshInformation()))
            {
                // RefreshCompanySlots has already shown the error. No worker is busy yet, so the
                // Closing handler lets the window close.
                Close();
            }
        }

        private void frmBI4CloudConnectorAdvancedOptions_Closing(object sender, CancelEventArgs e)
        {
            // Closing is refused while a save or an extract is still running, because their
            // completion handlers still update this window.
            if (saveBW.IsBusy || extractBW.IsBusy)
            {
                MessageBox.Show(saveBW.IsBusy ? Properties.Resources.AdvancedOptions_SavingCompanyMessage : Properties.Resources.AdvancedOptions_ExtractCompanyFileMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Reads the slots from the server when asked to, draws one row per slot (an unused slot
        /// gets a row without a company, whose Edit sets one up) and, when asked to, offers to
        /// sync the company just saved.
        /// </summary>
        private bool RefreshCompanySlots(CompanySlotRefreshInformation refresh)
        {
            // If the server read fails, CompanySlots and the rows on screen are left as they were
            // and false is returned.
            if (refresh.ClearCompanyArray)
            {
                var (status, message, companySlots) = InitialiseComLibs().GetCompanySlotInformation(LogDirectory, Organisation.OrganisationID, WSURL, APIKey, IRCloudUserName);
                if (!status)
                {
                    MessageBox.Show(message, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
                CompanySlots = companySlots;
            }

            spCompanies.Children.Clear();
            for (int i = 0; i < CompanySlots.Count; i++)
            {
                // An unused slot gets a null company.
                ucCompany row = new ucCompany(i, CompanySlots[i].Slot, Organisation, CompanySlots[i].Used ? CompanySlots[i].Company : null);
                row.EditButtonPressed += c_EditButtonPressed;
                row.SyncButtonPressed += c_SyncButtonPressed;
                spCompanies.Children.Add(row);
            }

            if (refresh.AskCompanyRefresh && EditedCompany != null)
            {
                // The saved company is matched to its slot by CompanyCode. FindIndex gives -1 when
                // no used slot matches, and then no sync is offered.
                int i = CompanySlots.FindIndex(s => s.Slot == EditedCompany.CompanyCode && s.Used);
                if (i >= 0 && MessageBox.Show(String.Format("{0} {1}?", Properties.Resources.RefreshCompanyFile, EditedCompany.CompanyName), Properties.Resources.ApplicationName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The row's Company is the copy just read from the server, not EditedCompany.
                    ucCompany row = spCompanies.Children[i] as ucCompany;
                    // Builds the same CompanyDetail that a row passes as sender when its Sync is
                    // pressed.
                    c_SyncButtonPressed(new CompanyDetail { ArrayIndex = i, Company = row.Company, StatusDisplay = row.tbExtractStatus }, EventArgs.Empty);
                }
            }

            return true;
        }

        /// <summary>
        /// Disabling every row keeps a second edit or sync from replacing SelectedCompanyDetail or
        /// EditedCompany while one is in progress.
        /// </summary>
        private void EnableDisableCompanySlots(bool enabled)
        {
            foreach (UIElement row in spCompanies.Children)
            {
                row.IsEnabled = enabled;
            }
        }

        private void DisplayApplicationStatusInformation(string message)
        {
            // Extract raises its events on the worker thread. Invoke blocks that thread until the
            // label is set.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new DisplayApplicationStatusInformationDelegate(DisplayApplicationStatusInformation), message);
            }
            else
            {
                lblApplicationStatusInformation.Content = message;
            }
        }

        private void DisplayExtractStatusInformation(string duration)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new DisplayExtractStatusInformationDelegate(DisplayExtractStatusInformation), duration);
            }
            else
            {
                // Relies on SelectedCompanyDetail being set before the extract started, and on the
                // rows not being rebuilt while it runs.
                ucCompany row = spCompanies.Children[Convert.ToInt32(SelectedCompanyDetail.ArrayIndex)] as ucCompany;
                row.DisplayExtractStatus(InExtract, InUpload, ExtractComplete, duration, ExtractStartTime, ExtractEndTime, UploadStartTime, UploadEndTime);
            }
        }

        #region Edit
        private void c_EditButtonPressed(object sender, EventArgs e)
        {
            // The row passes its CompanyDetail as sender. The clone leaves the row's own company
            // untouched if the edit is cancelled or the save fails.
            SelectedCompanyDetail = sender as CompanyDetail;
            EditedCompany = (CompanyDefinition)SelectedCompanyDetail.Company.Clone();
            // Copied out so the file choosers can replace the password and driver without touching
            // EditedCompany before Save.
            AccountingPassword = EditedCompany.AccountingPassword;
            MYOBDriver = EditedCompany.AccountingType;

            grpEditCompany.Header = Properties.Resources.EditingCompany.Replace("<CompanyFile>", EditedCompany.CompanyName);
            // Null when no product has the company's CollectionID; nothing is then selected, and
            // Save refuses until a product is chosen.
            cboMYOBSTDProducts.SelectedItem = MYOBSTDCollections.FirstOrDefault(c => c.CollectionID == EditedCompany.CollectionID);
            txtAccountingFilePath.Text = EditedCompany.AccountingPath;
            txtCompanyName.Text = EditedCompany.CompanyName;

            EnableDisableCompanySlots(false);
            grpEditCompany.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Chooses the data source as the main window does: the connection string helper for SQL
        /// Server products, the AccountRight Live chooser, else a company or payroll file whose
        /// name is read from it.
        /// </summary>
        private void btnAccountingFilePath_Click(object sender, RoutedEventArgs e)
        {
            Collection product = cboMYOBSTDProducts.SelectedItem as Collection;
            ComLibs comLibs = InitialiseComLibs();

            if (product == null)
            {
                MessageBox.Show(Properties.Resources.MYOBSTDProductNotSelected, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The product's Version is tested before its Locale, so a SQL Server product goes to
            // the connection string helper whatever its Locale.
            if (product.Version.Equals("SQLServer", StringComparison.CurrentCultureIgnoreCase))
            {
                // The helper starts from the current text, so an existing connection string can be
                // edited.
                ConnectionStringHelper connectionStringHelper = new ConnectionStringHelper { Owner = this, IRDBConnectionString = txtAccountingFilePath.Text };
                if (connectionStringHelper.ShowDialog() == true)
                {
                    txtAccountingFilePath.Text = connectionStringHelper.IRDBConnectionString;
                }
            }
            else if (product.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase))
            {
                // On OK the path, name and password are replaced; MYOBDriver is left as it was.
                ARLCompanyFileChooser fileChooser = new ARLCompanyFileChooser { Owner = this, OrganisationCountryCode = Organisation.OrganisationCountryCode, CompanyFilePath = txtAccountingFilePath.Text, LogDirectory = LogDirectory };
                if (fileChooser.ShowDialog() == true)
                {
                    txtAccountingFilePath.Text = fileChooser.CompanyFilePath;
                    txtCompanyName.Text = fileChooser.CompanyName;
                    AccountingPassword = fileChooser.Password;
                }
            }
            else
            {
                bool payroll = product.Locale.Equals("MYOB_PAY", StringComparison.CurrentCultureIgnoreCase);
                string companyName = null;
                string driver = null;

                // The payroll file can only be read with the payroll ODBC driver, so without it no
                // file dialog is shown.
                if (payroll && !comLibs.MYOBPayrollODBCDriverInstalled())
                {
                    MessageBox.Show(Properties.Resources.VFPDownloadURL, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // A filter is set only for MYOB_STD and MYOB_PAY; any other locale gets a dialog
                // without one.
                OpenFileDialog dlg = new OpenFileDialog { Title = Properties.Resources.SelectMYOBCompanyFileTitle, CheckFileExists = true, CheckPathExists = true };
                if (product.Locale.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))
                {
                    dlg.Filter = "MYOB Company Files (.myo)|*.myo";
                }
                else if (payroll)
                {
                    dlg.Filter = "MYOB Payroll Files (.PAY)|*.PAY";
                }

                if (dlg.ShowDialog(this) == true)
                {
                    txtAccountingFilePath.Text = dlg.FileName;
                    // Payroll files are read with the payroll driver. Other files are tried with
                    // each driver in MYOBDrivers until one opens them. If reading fails, the path
                    // is kept but the name and driver stay as they were.
                    if (payroll ? comLibs.GetPayrollCompanyName(LogDirectory, dlg.FileName, ref companyName) : comLibs.GetCompanyName(LogDirectory, MYOBDrivers, dlg.FileName, product.CountryCode, ref companyName, ref driver))
                    {
                        txtCompanyName.Text = companyName;
                        MYOBDriver = driver;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the company's fields from the chosen product as the main window does before it
        /// saves, then saves it on the server.
        /// </summary>
        private void btnSaveCompany_Click(object sender, RoutedEventArgs e)
        {
            // The product, path and name are checked in that order, and the first one missing
            // stops the save with its message.
            Collection product = cboMYOBSTDProducts.SelectedItem as Collection;

            if (product == null)
            {
                MessageBox.Show(Properties.Resources.MYOBSTDProductNotSelected, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (string.IsNullOrEmpty(txtAccountingFilePath.Text))
            {
                MessageBox.Show(Properties.Resources.NoMYOBCompanyFileSelected, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (string.IsNullOrEmpty(txtCompanyName.Text))
            {
                MessageBox.Show(Properties.Resources.MYOBCompanyNameNULLMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            bool arl = product.Locale.Equals("MYOB_AR2012", StringComparison.CurrentCultureIgnoreCase);

            // The server's IROrganisationID goes into OrganisationID, and the organisation's own
            // OrganisationID into OrganisationSerialKey.
            EditedCompany.OrganisationID = Organisation.IROrganisationID;
            EditedCompany.OrganisationSerialKey = Organisation.OrganisationID;
            EditedCompany.CompanyName = txtCompanyName.Text;
            EditedCompany.AccountingPath = txtAccountingFilePath.Text;
            // For example, an AccountRight Live product saves a null AccountingType, and only
            // MYOB_STD keeps the driver found when the file was chosen.
            EditedCompany.AccountingType = product.Locale.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase) ? MYOBDriver : null;
            EditedCompany.AccountingEnabled = true;
            EditedCompany.ProductVendor = product.Vendor;
            EditedCompany.ExtractDB = "IRDB";
            EditedCompany.PayrollEnabled = false;
            // "L" for AccountRight Live products, "O" for every other product.
            EditedCompany.AR2012Mode = arl ? "L" : "O";
            EditedCompany.AuthMethod = "J";
            EditedCompany.CollectionID = product.CollectionID;
            EditedCompany.CompanyCountry = product.CountryCode;
            EditedCompany.CompanyProduct = product.Product;
            EditedCompany.DBType = product.Locale;
            EditedCompany.CloudSync = true;
            EditedCompany.RepeatExtractSchedulerTime = "02:00";
            // Any password the clone carried is dropped unless the product is AccountRight Live.
            EditedCompany.AccountingPassword = arl ? AccountingPassword : null;
            EditedCompany.ProductVersion = string.IsNullOrEmpty(product.Version) ? null : product.Version.Trim();
            // Must come after DBType is set above, because GetIRDBtemplateName chooses the
            // template from DBType.
            EditedCompany.AccountingIRDBExportTemplate = Path.Combine(ApplicationPath, "irdbTemplates", InitialiseComLibs().GetIRDBtemplateName(Organisation, EditedCompany));

            // The editor is disabled until the completion handler runs, and the Closing handler
            // refuses to close meanwhile.
            grpEditCompany.IsEnabled = false;
            DisplayApplicationStatusInformation(Properties.Resources.AdvancedOptions_SavingCompanyMessage);
            // The worker serialises this same EditedCompany object as JSON.
            saveBW.RunWorkerAsync(EditedCompany);
        }

        private void btnCancelEdit_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved on cancel. The row still holds its own company, because only the
            // clone was changed.
            if (MessageBox.Show(Properties.Resources.CancelUpdateCompanyMessage, Properties.Resources.ApplicationName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                EditedCompany = null;
                grpEditCompany.Visibility = Visibility.Collapsed;
                EnableDisableCompanySlots(true);
            }
        }

        /// <summary>
        /// Posts the company to Company/Insert, which inserts it or updates it in place.
        /// </summary>
        private void saveBW_DoWork(object sender, DoWorkEventArgs e)
        {
            string strProceduralStep = string.Format("{0}/Company/Insert", WSURL);
            ComLibs comLibs = InitialiseComLibs();

            try
            {
                // The last argument sends X-Log as "false".
                using (WebClient client = ComLibs.SetSecureWebClient(IRCloudUserName, APIKey, OrgSerialKey, false))
                {
                    comLibs.WriteApplicationLogEntry(LogDirectory, "Updating / Inserting Company");
                    // UploadString posts the JSON body. The reply's Value becomes IRCompanyID.
                    WSReturnInt32 result = ComLibs.JsonToObject<WSReturnInt32>(client.UploadString(strProceduralStep, ComLibs.ObjectToJSON(e.Argument)));

                    SaveMessage = result.Message;
                    e.Result = new SaveCompanyResult { Status = result.Status, IRCompanyID = result.Value };
                }
            }
            catch (WebException ex)
            {
                // The Message from the server's JSON error body when there is a response, else the
                // exception's own text.
                SaveMessage = ex.Response != null ? ComLibs.GetError(ex.Response).Message : ex.Message;
                comLibs.WriteApplicationLogEntry(LogDirectory, string.Format("An error has occurred while updating company details using URL {0}; Error: {1}", strProceduralStep, SaveMessage));
                e.Result = new SaveCompanyResult();
            }
        }

        private void saveBW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A missing result is treated the same as an empty one.
            SaveCompanyResult saveResult = e.Result as SaveCompanyResult ?? new SaveCompanyResult();

            // The editor is enabled again in both outcomes. After a failure it stays open so the
            // user can change the values and save again.
            grpEditCompany.IsEnabled = true;
            DisplayApplicationStatusInformation(string.Empty);

            if (!saveResult.Status)
            {
                MessageBox.Show(e.Error != null ? e.Error.Message : SaveMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            grpEditCompany.Visibility = Visibility.Collapsed;
            EnableDisableCompanySlots(true);
            // Offering to sync reads EditedCompany, so it is cleared only after this call.
            RefreshCompanySlots(new CompanySlotRefreshInformation(true, true));
            EditedCompany = null;
        }
        #endregion

        #region Sync
        /// <summary>
        /// As ExtractCompanies: a MYOB company file is logged into first (asking for the password
        /// when it is refused), then the row is extracted in the background.
        /// </summary>
        private void c_SyncButtonPressed(object sender, EventArgs e)
        {
            ComLibs.FailureReason failureReason = ComLibs.FailureReason.None;
            string failureMessage = null;
            ComLibs comLibs = InitialiseComLibs();
            CompanyDetail companyDetail = sender as CompanyDetail;
            CompanyDefinition company = companyDetail.Company;
            // The default administrator name from the settings is used when the company has no
            // user name.
            string userName = string.IsNullOrEmpty(company.AccountingUserName) ? Properties.Settings.Default.DefaultMYOBAdministratorUserName : company.AccountingUserName;

            // Set on the row's own company, not on a copy, so the extract uses the template that
            // matches its current DBType.
            company.AccountingIRDBExportTemplate = Path.Combine(ApplicationPath, "irdbTemplates", comLibs.GetIRDBtemplateName(Organisation, company));

            // Only MYOB_STD company files are logged into here; every other data source goes
            // straight to the extract.
            if (company.DBType.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase) && !comLibs.CanLogInMYOBFile(company.AccountingPath, userName, company.AccountingPassword, company.AccountingType, ref failureReason, ref failureMessage))
            {
                // InvalidLogin has the same value as InvalidCredentials. The password entered is
                // stored on the row's company and is not checked again before the extract.
                if (failureReason == ComLibs.FailureReason.InvalidLogin)
                {
                    MYOBLogin myobLogin = new MYOBLogin(company.AccountingType, company.AccountingPath, userName) { Owner = this };
                    if (myobLogin.ShowDialog() != true)
                    {
                        MessageBox.Show(Properties.Resources.CancelEnterMYOBCredentialsMessageExtract, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
                        return;
                    }
                    company.AccountingPassword = myobLogin.Password;
                }

                // On failure CanLogInMYOBFile gives only InvalidCredentials, InvalidDriver or
                // UnknownError, so a refused login either prompted above or stops here.
                if (failureReason == ComLibs.FailureReason.InvalidODBCDriver || failureReason == ComLibs.FailureReason.CannotConnect)
                {
                    MessageBox.Show(failureReason == ComLibs.FailureReason.CannotConnect ? failureMessage : string.Format(Properties.Resources.NoCompatibleODBCDriverInstalledExtractAll, company.CompanyName), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }
            }

            // The row is recorded and the start time set before the worker starts, because the
            // first status display and DoExtract both use them.
            SelectedCompanyDetail = companyDetail;
            EnableDisableCompanySlots(false);
            ExtractStartTime = DateTime.Now;
            ExtractTimer.Start();
            extractBW.RunWorkerAsync(companyDetail);
        }

        private void extractBW_DoWork(object sender, DoWorkEventArgs e)
        {
            string message = null;
            ComLibs comLibs = InitialiseComLibs();
            CompanyDefinition company = ((CompanyDetail)e.Argument).Company;
            string iniFile = Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile);
            // A comma-separated list of batch sizes, for example "500,250", which the next line
            // turns into [500, 250].
            string apiMaxRecords = comLibs.ReadINIFile(iniFile, Properties.Resources.ApplicationName, "APIMaxRecords");
            Extract extract = InitialiseExtract(company);

            // The INI's batch sizes, timeout and retries, else the same defaults as ExtractCompanies.
            List<int> apiMaxRecordsCount = String.IsNullOrEmpty(apiMaxRecords) ? new List<int> { 1000, 800, 600, 400, 200, 100, 50, 25 } : apiMaxRecords.Split(',').Select(count => Convert.ToInt32(count)).ToList();
            // A missing or non-numeric value, for example "abc", falls back to 100.
            int apiTimeout = int.TryParse(comLibs.ReadINIFile(iniFile, Properties.Resources.ApplicationName, "APITimeout"), out int timeout) ? timeout : 100;
            int maxRetryCount = int.TryParse(comLibs.ReadINIFile(iniFile, Properties.Resources.ApplicationName, "MaxRetryCount"), out int retries) ? retries : 5;

            // Extract passes each value in sender.
            extract.DisplayApplicationStatus += (s, args) => DisplayApplicationStatusInformation(s as string);
            extract.DisplayExtractStatus += (s, args) => DisplayExtractStatusInformation(s as string);
            // Handlers for the shared flags and times; the start time is not among them, because
            // it is set before the worker starts.
            extract.InExtract += (s, args) => InExtract = Convert.ToBoolean(s);
            extract.InUpload += (s, args) => InUpload = Convert.ToBoolean(s);
            extract.ExtractComplete += (s, args) => ExtractComplete = Convert.ToBoolean(s);
            extract.ExtractStatus += (s, args) => ExtractStatus = Convert.ToBoolean(s);
            extract.ExtractEndTime += (s, args) => ExtractEndTime = s as DateTime?;
            extract.UploadStartTime += (s, args) => UploadStartTime = s as DateTime?;
            extract.UploadEndTime += (s, args) => UploadEndTime = s as DateTime?;

            // The start time set before the worker started is passed on. The message it fills is
            // not used afterwards.
            extract.DoExtract(Convert.ToInt32(company.CompanyID), ExtractStartTime, ref message, true, string.Format("{0} NOPROMPT", company.CompanyCountry), false, null, false, apiMaxRecordsCount, apiTimeout, maxRetryCount);
        }

        private void extractBW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The timer is stopped first so that no later tick overwrites the final status. The
            // row is then sent "CLEAR" unless the extract reported success.
            ExtractTimer.Stop();
            DisplayExtractStatusInformation(ExtractStatus ? string.Empty : "CLEAR");
            // Rows are enabled again however the extract ended.
            EnableDisableCompanySlots(true);
        }

        private void ExtractTimer_Tick(object sender, EventArgs e)
        {
            TimeSpan ts;

            if (InExtract)
            {
                // Hours, minutes and seconds of the span: 1h2m3s shows as "01h02m03s", and days
                // are not shown, so 25 hours shows as "01h".
                ts = DateTime.Now.Subtract(Convert.ToDateTime(ExtractStartTime));
                DisplayExtractStatusInformation(string.Format("{0:00}h{1:00}m{2:00}s", ts.Hours, ts.Minutes, ts.Seconds));
            }

            // If both flags are set, the row is updated twice in one tick and the upload time
            // shows last.
            if (InUpload)
            {
                ts = DateTime.Now.Subtract(Convert.ToDateTime(UploadStartTime));
                // Whole minutes are used: 125 minutes shows as "125m00s", and 75 seconds as
                // "1m15s".
                DisplayExtractStatusInformation(string.Format("{0:#0}m{1:00}s", (int)ts.TotalMinutes, ts.Seconds));
            }
        }
        #endregion
    }
}
