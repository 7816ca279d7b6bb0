using IXLAVO.Auth;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace IXLAVO
{
    public partial class Login : Window
    {
        /// <summary>
        /// These four are written on the background worker thread during authentication. The caller
        /// should read them after the dialog returns true.
        /// </summary>
        public string OrgSerialKey { get; private set; } // Stores the Org Serial Key from the API JWT

        public string APIKey { get; private set; } // Stores the API Key from the API JWT

        public string BICloudUserName { get; private set; } // Stores the user name of the user logging in

        public bool IsAdmin { get; private set; } // Stores wheather the user is an administrator or not

        private delegate void DisplayLoginInformationDelegate(string message); // Represents a method that display the login information asynchronously in the form

        #region | Events / Event Handlers | 

        /// <summary>
        /// Initialise a new instance of the Login class.
        /// </summary>
        public Login()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Display login message in the form.
        /// </summary>
        private void DisplayLoginMessage(string message)
        {
            // Auth0 raises its messages on the worker thread, and the TextBox may only be touched
            // on the UI thread. The synchronous Invoke blocks the worker until the text is
            // updated.
            if (!this.Dispatcher.CheckAccess()) // Check to see if we need to invoke this method asynchronously, this invoke the UI thread and runs the method on the UI thread and not on the login thread
            {
                this.Dispatcher.Invoke(new DisplayLoginInformationDelegate(DisplayLoginMessage), message);
            }
            else
            {
                if (!string.IsNullOrEmpty(txtOutput.Text)) // Check to see if the text box contains text
                {
                    // The newest message goes on top.
                    txtOutput.Text = message + "\n" + txtOutput.Text; // Display the message to the text box on a new line if one already has a value
                }
                else // If the login form is loaded for the first time and no text is displayed
                {
                    txtOutput.Text = message ?? ""; // Otherwise display it as the login.
                }
            }
        }

        /// <summary>
        /// Checks if there is internet connectivity by visiting the API Connectivity/Check url.
        /// </summary>
        /// <returns>Returns true if there is internet connectivity, false if else.</returns>
        private bool CheckInternetConnectivity()
        {
            // GetIsNetworkAvailable only says some interface is up. The request below confirms
            // that the web service itself answers.
            if (NetworkInterface.GetIsNetworkAvailable()) // If Windows thinks it's connected to a network 
            {
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        string BIForMYOBWSURL = Globals.DevServerMode ? Properties.Settings.Default.DevBIForMYOBWSURL : Properties.Settings.Default.BIForMYOBWSURL; // Store the web service URL
                        string connectivityURL = (BIForMYOBWSURL) + "/Connectivity/Check";
                        // The returned stream is closed unread. Any exception, such as DNS failure,
                        // timeout or an HTTP error status, counts as no connectivity.
                        client.OpenRead(new Uri(connectivityURL)).Close(); // Try connecting to the web service's connectivity check URL
                        return true; // If no error is thrown then internet connectivity is there
                    }
                    catch (Exception)
                    {
                        return false; // If an error is thrown then no internet connectivity
                    }
                }
            }
            else
            {
                return false; // Windows thinks it's not connected to a network so there is certainly no internet connectivity
            }
        }

        /// <summary>
        /// Uses the native operating system default browser to visit the URL.
        /// </summary>
        /// <param name="url">The URL to visit.</param>
        private void OpenURL(string url)
        {
            try
            {
                using (Process webBrowser = new Process())
                {
                    // Relies on shell execution, the .NET Framework default, to hand the URL to
                    // the default browser.
                    webBrowser.StartInfo.FileName = url;

                    try
                    {
                        webBrowser.Start();
                    }
                    catch (Exception)
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo("IExplore.exe", url);
                        webBrowser.StartInfo = startInfo;
                        webBrowser.Start();
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.CannotOpenBrowserMessage, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Check for connectivity to the API at 250 millisecond intervals until a timeout of 1 second has been reached, Show a message box if there is no connectivity.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs off the UI thread so the window stays responsive. Four failures mean 4 × 250 ms
            // = 1 s of sleeping plus the time of four requests, so the real wait can be much
            // longer than one second.
            BackgroundWorker checkConnectivity = new BackgroundWorker();
            checkConnectivity.DoWork += (s, args) =>
            {
                // Check 4 times, 250ms apart.
                for (int i = 0; i < 4; i++)
                {
                    if (CheckInternetConnectivity())
                    {
                        args.Result = true;
                        return;
                    }
                    else
                    {
                        Thread.Sleep(250);
                        continue;
                    }
                }
                args.Result = false;
            };

            checkConnectivity.RunWorkerCompleted += (s, args) =>
            {
                // RunWorkerCompleted runs on the UI thread because the worker was started from it.
                if (!(bool)args.Result) // Check the result from the asynchronous DoWork method of the background worker
                {
                    // Rasie a messagebox if no internet & open the help article if the user selected OK/Yes.
                    if (MessageBox.Show(Properties.Resources.UnableToConnect, Properties.Resources.ApplicationName, MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
                    {
                        OpenURL(Properties.Settings.Default.NoInternetArticle);
                    }

                    // Shown whether or not the help article was opened. The login button stays
                    // enabled, so the user can still try.
                    MessageBox.Show(Properties.Resources.NoInternet, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            };

            checkConnectivity.RunWorkerAsync(); // Runs checkConncetivity on a new thread
        }

        /// <summary>
        /// Authenticate the user and return user credentials.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Re-enabled in RunWorkerCompleted for both success and failure.
            btnLogin.IsEnabled = false; // Disable the button so the user cannot click on it multiple times

            // The first message of this attempt is therefore not stacked on output from an earlier
            // one.
            txtOutput.Text = null; // Wipe any existing login text

            BackgroundWorker authenticate = new BackgroundWorker();
            authenticate.DoWork += (s, args) =>
            {
                Auth0 auth0 = new Auth0(); // Initialise a new instance of the Auth0 class
                auth0.AuthMessage += (authMessage, _) => { DisplayLoginMessage(authMessage.ToString()); }; // Subscribe to the AuthMessage event which occurs when we have a message to display
                auth0.GeneratedURL += (URL, _) => { OpenURL((string)URL); }; // Subscribe to the GeneratedURL event when we have a URL that tells us to open a web view 
                (bool LoggedIn, string BICloudUserName, string APIKey, string OrganisationSerialKey, string Username, bool? IsAdmin) auth0LoginValue = auth0.Authenticate();

                // On failure every credential property is reset, so a failed retry leaves no
                // values from an earlier success.
                OrgSerialKey = auth0LoginValue.LoggedIn ? auth0LoginValue.OrganisationSerialKey : null; // Set value for org serial key
                APIKey = auth0LoginValue.LoggedIn ? auth0LoginValue.APIKey : null; // Set value for API key
                BICloudUserName = auth0LoginValue.LoggedIn ? auth0LoginValue.Username : null; // Set value for BICloudUserName
                // A null IsAdmin counts as false, because Convert.ToBoolean returns false for
                // null.
                IsAdmin = auth0LoginValue.LoggedIn ? Convert.ToBoolean(auth0LoginValue.IsAdmin) : false;

                args.Result = auth0LoginValue.LoggedIn;
            };

            authenticate.RunWorkerCompleted += (s, args) =>
            {
                btnLogin.IsEnabled = true; // Re-enable the login button

                // A failed login leaves the window open, with Auth0's messages visible, so the
                // user can retry. Setting DialogResult to true closes the window.
                if (args.Error != null)
                {
                    DisplayLoginMessage(args.Error.Message); // Show why authentication failed
                }
                else if ((bool)args.Result)
                {
                    DialogResult = (bool)args.Result; // Returns response to invoked form
                }
            };

            authenticate.RunWorkerAsync(); // Runs authenticate on a new thread
        }
        #endregion
    }
}
