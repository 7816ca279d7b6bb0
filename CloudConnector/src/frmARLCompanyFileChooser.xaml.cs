using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace IXLAVO
{
    using ComLibs;
    public partial class ARLCompanyFileChooser : Window
    {
        public ETL_LogDirectory LogDirectory { get; set; }

        /// <summary>
        /// The executable's folder, so the settings INI file is found whatever the working
        /// directory is.
        /// </summary>
        private string ApplicationPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// Gets/Sets the table of ARL company files.
        /// </summary>
        private DataTable ARLCompanyFiles { get; set; }

        /// <summary>
        /// Gets/Sets the country code of the user's organisation in which the ## of the company file will be substituted for.
        /// </summary>
        public string OrganisationCountryCode { get; set; }

        /// <summary>
        /// Gets/Sets the file path to the company file.
        /// </summary>
        public string CompanyFilePath { get; set; }

        /// <summary>
        /// Gets/Sets the company name of the chosen company file.
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets/Sets the country of the chosen company file.
        /// </summary>
        public string CompanyCountry { get; set; }

        /// <summary>
        /// Gets/Sets the username inputted by the user.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets/Sets the password inputted by the user.
        /// </summary>
        public string Password { get; set; }
        #region | Events / Event Handlers |

        /// <summary>
        /// Initialises a new instance of the ARLCompanyFileChooser class.
        /// </summary>
        public ARLCompanyFileChooser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialises a new instance of the ARLCompanyFileChooser class.
        /// </summary>
        /// <param name="companyFiles">The table of company files.</param>
        public ARLCompanyFileChooser(DataTable companyFiles) : this()
        {
            // This only seeds the table. frmARLCompanyFileChooser_Loaded replaces it with a
            // freshly fetched list before the grid is bound.
            ARLCompanyFiles = companyFiles;
        }

        /// <summary>
        /// Validates the login to the currently selected company file.
        /// </summary>
        /// <returns>True if credential verification is successful, false if credential verfication is unsuccessful.</returns>
        private bool ValidateLogin()
        {
            // Returns false without any message when the grid has no current row.
            bool loginValidated = false;
            ComLibs comLibs = InitialiseComLibs();

            string validationErrorMessage = null;
            bool? loginResult = null;
            ComLibs.FailureReason failureReason = ComLibs.FailureReason.NoFailure;

            // A non-empty APIBaseURI in the INI file overrides the ARLBaseURI setting. The same
            // lookup is repeated in frmARLCompanyFileChooser_Loaded, so keep the two in step.
            string APIBaseURI = comLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APIBaseURI");

            if (string.IsNullOrEmpty(APIBaseURI))
            {
                APIBaseURI = Properties.Settings.Default.ARLBaseURI;
            }

            DataRowView selectedRow = rgvCompanyFiles.CurrentItem as DataRowView;

            if (selectedRow == null)
            {
                return loginValidated;
            }

            DataRow companyFile = selectedRow.Row;

            // First tries the file as "Administrator" with no password. Success means no
            // credentials are needed, so Password is cleared in the else branch.
            if (!comLibs.CanLogIn(companyFile["ID"] as string, ref failureReason, ref validationErrorMessage, APIBaseURI, "Administrator", null))
            {
                // A false result with NoFailure means credentials are required, so the login
                // dialog is shown. Any other failure reason shows its message and returns false.
                if (failureReason == ComLibs.FailureReason.NoFailure)
                {
                    MYOBLogin login = new MYOBLogin(null, companyFile["ID"] as string, "Administrator", true, APIBaseURI);
                    login.Owner = this;
                    loginResult = login.ShowDialog();

                    // A cancelled or closed dialog (false or null) leaves the chosen company
                    // properties unchanged and returns false.
                    if (loginResult.HasValue && Convert.ToBoolean(loginResult))
                    {
                        loginValidated = true; // Validate login

                        CompanyName = companyFile["CompanyName"] as string;
                        // The ID column serves as the company file path throughout this form.
                        CompanyFilePath = companyFile["ID"] as string;
                        CompanyCountry = companyFile["Country"] as string;

                        Password = login.Password;
                    }
                }
                else if (failureReason == ComLibs.FailureReason.InvalidMYOBVersion)
                {
                    MessageBox.Show(Properties.Resources.InvalidMYOBVersion, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else
                {
                    MessageBox.Show(validationErrorMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                loginValidated = true;

                CompanyName = companyFile["CompanyName"] as string;
                CompanyFilePath = companyFile["ID"] as string;
                CompanyCountry = companyFile["Country"] as string;

                Password = null;
            }

            return loginValidated;
        }

        /// <summary>
        /// Initialises a new instance of the ComLibs class.
        /// </summary>
        /// <returns>An initialised ComLibs instance.</returns>
        private ComLibs InitialiseComLibs()
        {
            return new ComLibs(Assembly.GetExecutingAssembly().GetName().Name, Properties.Resources.ApplicationName, Properties.Settings.Default.MYOBProviderModel, Properties.Settings.Default.MYOBConnectionString, Properties.Settings.Default.MYOBConnectionStringNoPrompt, Properties.Settings.Default.MYOBODBCDriverSignature, Properties.Settings.Default.IRDBImportConnectionString, Properties.Settings.Default.IRDBTemplate, Properties.Settings.Default.CustomSQLTemplate, Properties.Settings.Default.AdvancedIRDBTemplate, Properties.Settings.Default.BIForMYOBParentURL, Properties.Settings.Default.MYOBInvalidODBCDriverMessage, Properties.Settings.Default.MYOBInvalidLoginDriverMessage, Properties.Resources.CannotCreateDirectoryMessage, Properties.Resources.CannotDownloadExtractTemplateMessage, Properties.Resources.InvalidCompanyFileConnection, Properties.Resources.NoCompanyFileDataDownloaded, Properties.Resources.NoCompanyFilesFound, Properties.Resources.InvalidCountryMessage, Properties.Settings.Default.BetaVersion, Properties.Settings.Default.DevBIForMYOBParentURL, Globals.DevServerMode, Globals.CountrySubstitutions, Properties.Settings.Default.SettingsINIFile, Properties.Resources.ApplicationName, null);
        }

        private void frmARLCompanyFileChooser_Loaded(object sender, RoutedEventArgs e)
        {
            string validationErrorMessage = null;
            DataTable companyFiles = new DataTable();
            ComLibs comLibs = InitialiseComLibs();

            string APIBaseURI = comLibs.ReadINIFile(Path.Combine(ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "APIBaseURI");

            if (string.IsNullOrEmpty(APIBaseURI))
            {
                APIBaseURI = Properties.Settings.Default.ARLBaseURI;
            }

            // On failure the error is shown, but the grid is still bound below to whatever
            // companyFiles holds, which may be the empty table created above.
            if (!comLibs.GetCompanyFiles(OrganisationCountryCode, ref companyFiles, LogDirectory, ref validationErrorMessage, APIBaseURI, "Administrator", null))
            {
                MessageBox.Show(String.Format(Properties.Resources.MYOBARLConnectionError, validationErrorMessage), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            ARLCompanyFiles = companyFiles;

            rgvCompanyFiles.ItemsSource = ARLCompanyFiles.DefaultView; // Populate the grid view using the list of company files

            // Preselects the previously chosen company by matching row ID against CompanyFilePath,
            // which the caller sets before showing the window. The match is ordinal and
            // case-sensitive.
            if (!string.IsNullOrEmpty(CompanyFilePath))
            {
                DataItemCollection items = rgvCompanyFiles.Items;

                for (int index = 0; index < items.TotalItemCount; index++)
                {
                    DataRowView companyFile = (items[index] as DataRowView);

                    if ((companyFile.Row["ID"] as string).Equals(CompanyFilePath))
                    {
                        rgvCompanyFiles.SelectedItem = companyFile;
                        break;
                    }
                }
            }
        }

        private void frmARLCompanyFileChooser_Closing(object sender, CancelEventArgs e)
        {

        }

        private void frmARLCompanyFileChooser_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Validates the chosen company file if a grid view row is activated.
        /// </summary>
        private void rgvCompanyFiles_RowActivated(object sender, RowEventArgs e)
        {
            // Drops any password from an earlier attempt. ValidateLogin sets Password only when a
            // login succeeds.
            Password = null;

            if (ValidateLogin())
            {
                // Closes the dialog with success. The chosen company properties were filled by
                // ValidateLogin.
                DialogResult = true;
            }
        }

        /// <summary>
        /// Validates the chosen company file if a grid view item is selected.
        /// </summary>
        private void btnSelectCompany_Click(object sender, RoutedEventArgs e)
        {
            if (ValidateLogin())
            {
                DialogResult = true;
            }
        }
        #endregion
    }
}
