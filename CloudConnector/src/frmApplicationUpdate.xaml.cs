using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace IXLAVO
{
    using ComLibs;
    public partial class ApplicationUpdate : Window
    {
        #region | Properties |

        private Version ApplicationVersion  // The current assembly's version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        private string CurrentVersion // The current application's version number, determined using the running assembly version
        {
            get { return ApplicationVersion.ToString(); }
        }

        private string NewVersion { get; set; } // The new version to be downloaded

        private bool RequiredUpdate { get; set; } // Defines if the update is required or optional

        private ETL_LogDirectory LogDirectory { get; set; }
        #endregion

        #region | Events / Event Handlers |

        /// <summary>
        /// Leaves NewVersion null and RequiredUpdate false, so the window behaves as an optional
        /// update with a blank new-version label.
        /// </summary>
        public ApplicationUpdate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialise a new instance of the ApplicationUpdate class.
        /// </summary>
        /// <param name="newVersion">The new version of the application which is being downloaded.</param>
        /// <param name="requiredUpdate">Defines if the update is required or optional.</param>
        public ApplicationUpdate(string newVersion, bool requiredUpdate, ETL_LogDirectory logDirectory)
        {
            // These must be set before the window is shown. Window_Loaded reads them once to fill
            // the labels and pick the message, and every button and closing path branches on
            // RequiredUpdate.
            NewVersion = newVersion;
            RequiredUpdate = requiredUpdate;
            LogDirectory = logDirectory;
            InitializeComponent();
        }

        /// <summary>
        /// Initialises a new instance of the ComLibs class.
        /// </summary>
        /// <returns>An initialised ComLibs instance.</returns>
        private ComLibs InitialiseComLibs()
        {
            return new ComLibs(Assembly.GetExecutingAssembly().GetName().Name, Properties.Resources.ApplicationName, Properties.Settings.Default.MYOBProviderModel, Properties.Settings.Default.MYOBConnectionString, Properties.Settings.Default.MYOBConnectionStringNoPrompt, Properties.Settings.Default.MYOBODBCDriverSignature, Properties.Settings.Default.IRDBImportConnectionString, Properties.Settings.Default.IRDBTemplate, Properties.Settings.Default.CustomSQLTemplate, Properties.Settings.Default.AdvancedIRDBTemplate, Properties.Settings.Default.BIForMYOBParentURL, Properties.Settings.Default.MYOBInvalidODBCDriverMessage, Properties.Settings.Default.MYOBInvalidLoginDriverMessage, Properties.Resources.CannotCreateDirectoryMessage, Properties.Resources.CannotDownloadExtractTemplateMessage, Properties.Resources.InvalidCompanyFileConnection, Properties.Resources.NoCompanyFileDataDownloaded, Properties.Resources.NoCompanyFilesFound, Properties.Resources.InvalidCountryMessage, Properties.Settings.Default.BetaVersion, Properties.Settings.Default.DevBIForMYOBParentURL, Globals.DevServerMode, Globals.CountrySubstitutions, Properties.Settings.Default.SettingsINIFile, Properties.Resources.ApplicationName, null);
        }

        /// <summary>
        /// Initialise the window title, version labels and update message when the window has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = String.Format("{0} Update", Properties.Resources.ApplicationName); // Set the window title to "<application name> Update"

            lblCurrentVersion.Content = CurrentVersion;
            lblNewVersion.Content = NewVersion;

            if (RequiredUpdate)
            {
                lblRecommendedRequiredMessage.Text = Properties.Resources.RequiredUpdate;
                // Cancel is disabled for a required update. Closing the window any other way still
                // reaches Window_Closing, which ends the process.
                btnCancel.IsEnabled = false;
            }
            else
            {
                lblRecommendedRequiredMessage.Text = Properties.Resources.OptionalUpdate;
            }
        }

        /// <summary>
        /// Updates the application by opening the new installer's download in the browser and closing the current application.
        /// The installer will not begin unless the application is closed.
        /// </summary>
        private void btnDownloadUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The browser is opened before any exit so the download can begin. If it fails to
            // open, the error is logged and reported, but the exit prompts below still run.
            DownloadInstaller(); // Open the installer's download URL in the browser

            if (RequiredUpdate)
            {
                MessageBox.Show(Properties.Resources.ApplicationClosingForUpdate, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                // Exits the whole process, not just this dialog, because the installer will not
                // run while the application is open.
                Environment.Exit(0);
            }
            else
            {
                if (MessageBox.Show(Properties.Resources.AskApplicationClose, Properties.Resources.ApplicationName, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    Environment.Exit(0);
                }
                else
                {
                    // The user kept the application running. True tells the caller to carry on
                    // with the current version.
                    DialogResult = true;
                    Close();
                }
            }
        }

        /// <summary>
        /// Closes this form, returning false if the update is required and true otherwise.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog. Setting it on a window
            // opened with Show throws InvalidOperationException. In the required case, closing
            // raises Window_Closing, which exits before the caller sees false.
            if (RequiredUpdate)
            {
                DialogResult = false;
            }
            else
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// Opens the installer file's download URL in the browser.
        /// </summary>
        private void DownloadInstaller()
        {
            // Created only so a failure to open the browser can be written to the application log.
            ComLibs comLibs = InitialiseComLibs();

            try
            {
                // Disposing the Process releases only its handle; the browser keeps running.
                using (Process webBrowser = new Process())
                {
                    // The base URL follows Globals.DevServerMode. The installer file name is
                    // fixed.
                    string url = string.Format("{0}/download/BIForMYOB-Extract_Utility-Setup.exe", Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBParentURL : Properties.Settings.Default.BIForMYOBParentURL);
                    // A URL as FileName relies on shell execution, which is the default for
                    // Process on .NET Framework.
                    webBrowser.StartInfo.FileName = url;

                    try
                    {
                        webBrowser.Start();
                    }
                    catch (Exception)
                    {
                        // Fallback when the shell cannot open the URL. If IExplore.exe also fails,
                        // the outer catch logs the error and shows a message.
                        ProcessStartInfo startInfo = new ProcessStartInfo("IExplore.exe", url);
                        webBrowser.StartInfo = startInfo;
                        webBrowser.Start();
                    }
                }
            }
            catch (Exception e)
            {
                comLibs.WriteApplicationLogEntry(LogDirectory, e.Message);
                MessageBox.Show(Properties.Resources.CannotOpenBrowserMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Form is closing but update is required, kill application.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Any close of a required-update window ends the application, including the title-bar
            // button and Alt+F4.
            if (RequiredUpdate)
            {
                MessageBox.Show(Properties.Resources.ApplicationMustBeUpdated, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Environment.Exit(0);
            }
        }
        #endregion
    }
}
