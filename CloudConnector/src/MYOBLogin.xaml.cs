/*
 * Dialog that collects a user name and password for a company file. It closes with DialogResult
 * true only after the credentials are verified: through the API at APIBaseURI when
 * AccountRightLive is set, otherwise directly against the file with the given driver. Constructors
 * fill the properties before InitializeComponent, and the load handlers put UserName into the box
 * and hide the company-name rows unless the company-name constructor was used. Callers read
 * UserName and Password afterwards.
 */
#region

using System.Windows;

#endregion

namespace IXLAVO {
    using ComLibs;
    public partial class MYOBLogin {
        /// <summary>
        /// Defaults the user name to "Administrator" and leaves APIBaseURI null. ShowCompanyName
        /// keeps its default of false, so the company rows are hidden.
        /// </summary>
        public MYOBLogin() {
            MYOBDriver = null;
            CompanyFilePath = null;
            UserName = "Administrator";
            Password = null;
            AccountRightLive = false;
            InitializeComponent();
        }

        /// <summary>
        /// Hides the company name, and the API base defaults to a local address on port 8080.
        /// </summary>
        public MYOBLogin(string myobDriver, string companyFilePath, string userName, bool accountRightLive = false,
                         string apiBaseURI = "http://localhost:8080/AccountRight") {
            MYOBDriver = myobDriver;
            CompanyFilePath = companyFilePath;
            UserName = userName;
            Password = null;
            ShowCompanyName = false;
            AccountRightLive = accountRightLive;
            APIBaseURI = apiBaseURI;
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor sets ShowCompanyName, so only it keeps the company rows and label
        /// visible.
        /// </summary>
        public MYOBLogin(string myobDriver, string companyFilePath, string userName, string companyName, bool accountRightLive = false,
                         string apiBaseURI = "http://localhost:8080/AccountRight") {
            MYOBDriver = myobDriver;
            CompanyFilePath = companyFilePath;
            UserName = userName;
            Password = null;
            AccountRightLive = accountRightLive;
            APIBaseURI = apiBaseURI;
            ShowCompanyName = true;
            CompanyName = companyName;
            InitializeComponent();
        }

        private bool ShowCompanyName { get; set; }
        private string CompanyName { get; set; }
        public bool AccountRightLive { get; set; }
        public string APIBaseURI { get; set; }
        public string MYOBDriver { get; set; }
        public string CompanyFilePath { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Null until a successful login, after which it holds the password exactly as typed.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Builds a ComLibs helper with the same settings App uses, reading Globals at call time so
        /// the server mode chosen at startup carries through.
        /// </summary>
        private ComLibs InitialiseComLibs() {
            return new ComLibs(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name,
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
                                Properties.Resources.ApplicationName
                                );
        }

        /// <summary>
        /// Shows the stored user name and puts keyboard focus in the password box.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e) {
            txtUserName.Text = UserName;
            txtPassword.Focus();
        }

        private void btnSavePassword_Click(object sender, RoutedEventArgs e) {
            string FailureMessage                     = null;
            // Starts as InvalidCredentials and is passed by ref, so a failed check that leaves it
            // unchanged still shows the invalid-password message.
            ComLibs.FailureReason FailureReason       = global::ComLibs.ComLibs.FailureReason.InvalidCredentials;
            ComLibs ComLibs                           = InitialiseComLibs();

            // Both branches use the typed user name and store it, with the password, only when
            // the login succeeds.
            if (AccountRightLive) {
                if (ComLibs.CanLogIn(CompanyFilePath, ref FailureReason, ref FailureMessage, APIBaseURI, txtUserName.Text, txtPassword.Password)) {
                    UserName = txtUserName.Text;
                    Password = txtPassword.Password;
                    DialogResult = true;
                } else {
                    // Only these three reasons produce a message. Any other failure just reselects
                    // the password, and FailureMessage is never shown.
                    if (FailureReason == ComLibs.FailureReason.InvalidCredentials) {
                        MessageBox.Show(Properties.Resources.InvalidPasswordEntered, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else if (FailureReason == ComLibs.FailureReason.ARLCompanyFileNotFound) {
                        // The message names the company passed to the company-name constructor.
                        MessageBox.Show(string.Format(Properties.Resources.ARLCompanyFileNotFound, CompanyName), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else if (FailureReason == ComLibs.FailureReason.ARLServiceNotAvailable) {
                        MessageBox.Show(string.Format(Properties.Resources.ARLServiceNotAvailable, APIBaseURI), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    // Leaves the dialog open with the password selected so the next keystrokes
                    // replace it, and marks the click as handled.
                    txtPassword.SelectAll();
                    e.Handled = true;
                }
            }
            else {
                // The file login uses the driver name and ignores APIBaseURI, and only the
                // invalid-credentials reason shows a message.
                if (ComLibs.CanLogInMYOBFile(CompanyFilePath, txtUserName.Text, txtPassword.Password, MYOBDriver, ref FailureReason, ref FailureMessage)) {
                    UserName = txtUserName.Text;
                    Password = txtPassword.Password;
                    DialogResult = true;
                }
                else {
                    if (FailureReason == ComLibs.FailureReason.InvalidCredentials) {
                        MessageBox.Show(Properties.Resources.InvalidPasswordEntered, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    txtPassword.SelectAll();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Selecting all on focus lets a retyped value replace the old one.
        /// </summary>
        private void txtPassword_GotFocus(object sender, RoutedEventArgs e) {
            txtPassword.SelectAll();
        }

        private void txtUserName_GotFocus(object sender, RoutedEventArgs e) {
            txtUserName.SelectAll();
        }

        /// <summary>
        /// When the company name is hidden, the window shrinks by the heights of rows 1 to 3 before
        /// those rows collapse to MaxHeight 0, so no gap remains. For example, rows of 20, 10 and 5
        /// reduce Height by 35.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if (ShowCompanyName==false) {
                Height                            -= grdMainGrid.RowDefinitions[1].Height.Value + grdMainGrid.RowDefinitions[2].Height.Value + grdMainGrid.RowDefinitions[3].Height.Value;
                grdMainGrid.RowDefinitions[1].MaxHeight = 0;
                grdMainGrid.RowDefinitions[2].MaxHeight = 0;
                grdMainGrid.RowDefinitions[3].MaxHeight        = 0;
            }
            else {
                lblCompanyName.Content = CompanyName;
            }
        }

        private void txtUserName_LostFocus(object sender, RoutedEventArgs e) {
        }
    }
}
