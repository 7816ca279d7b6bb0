/*
 * Provides a modal WPF dialog in which the user either picks an ODBC data source name or a SQL
 * Server instance, database and login, tests the connection, and gets back a tagged connection
 * string in IRDBConnectionString. On load it lists DSNs synchronously and opens the section that
 * matches any existing string. It then enumerates SQL Server instances on a BackgroundWorker and
 * fills the SQL Server fields once that finishes, while database names are loaded on a separate
 * thread the first time the database box gets focus. Worker threads reach the controls only
 * through helpers that re-invoke themselves on the window's Dispatcher. Focus and selection
 * handlers recompute whether Test is enabled, Save is enabled only by a passing test, and Save
 * builds the string and closes the dialog with DialogResult true.
 */
using System;
using System.ComponentModel;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace IXLAVO
{
    using ComLibs;
    /// <summary>
    /// Interaction logic for ConnectionStringHelper.xaml
    /// </summary>
    public partial class ConnectionStringHelper : Window
    {
        /// <summary>
        /// Each delegate matches the signature of one UI helper below, so that helper can hand
        /// itself to Dispatcher.Invoke when it is called from a worker thread.
        /// </summary>
        delegate void ClearAvailableDSNDelegate();
        delegate void ClearSQLServerInstancesDelegate();
        delegate void ClearSQLServerDatabasesDelegate();
        delegate void AddDSNDelegate(DSNInfo dsn);
        delegate void AddSQLServerInstanceDelegate(SQLServerInfo instance);
        delegate void AddSQLServerDatabaseDelegate(string dbName);
        delegate void DisplayLoadingDelegate(bool display);
        delegate void DisplayLoadingDBDelegate(bool display);
        delegate void EnableDisableAuthFieldsDelegate(bool enable);

        /// <summary>
        /// Two-way value for the caller: set it before showing the dialog to preload the fields,
        /// and read it after ShowDialog returns true, when btnSave_Click has replaced it. Its form
        /// is the IRDBConnectionString settings format filled with a type tag ("ODBC" or
        /// "SQLSERVER") and a provider connection string, which ParseIRDBConnectionString splits
        /// again with the IRDBImportConnectionString pattern.
        /// </summary>
        public string IRDBConnectionString { get; set; }

        public ConnectionStringHelper() 
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Builds a fresh ComLibs from application settings and resources on every call; the window
        /// keeps no instance, so each handler that needs a connection-type check, the DSN list, an
        /// INI read or a connection test creates its own.
        /// </summary>
        private ComLibs InitialiseComLibs()
        {
            return new ComLibs(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name,
                                            Properties.Resources.ApplicationName, Properties.Settings.Default.MYOBProviderModel,
                                            Properties.Settings.Default.MYOBConnectionString, Properties.Settings.Default.MYOBConnectionStringNoPrompt,
                                            Properties.Settings.Default.MYOBODBCDriverSignature, Properties.Settings.Default.IRDBImportConnectionString,
                                            Properties.Settings.Default.IRDBTemplate, Properties.Settings.Default.CustomSQLTemplate,
                                            Properties.Settings.Default.AdvancedIRDBTemplate, Properties.Settings.Default.BIForMYOBParentURL, Properties.Settings.Default.MYOBInvalidODBCDriverMessage,
                                            Properties.Settings.Default.MYOBInvalidLoginDriverMessage, Properties.Resources.CannotCreateDirectoryMessage,
                                            Properties.Resources.CannotDownloadExtractTemplateMessage, Properties.Resources.InvalidCompanyFileConnection,
                                            Properties.Resources.NoCompanyFileDataDownloaded, Properties.Resources.NoCompanyFilesFound,
                                            Properties.Resources.InvalidCountryMessage, Properties.Settings.Default.BetaVersion, 
                                            Properties.Settings.Default.DevBIForMYOBParentURL, Globals.DevServerMode, Globals.CountrySubstitutions, 
                                            Properties.Settings.Default.SettingsINIFile, Properties.Resources.ApplicationName, null);
        }


        /// <summary>
        /// Every marshaling helper below has the same shape: when called off the UI thread it
        /// re-invokes itself synchronously through the window's Dispatcher with the same arguments
        /// and returns, so the body that touches the control runs once and on the UI thread.
        /// Because Invoke blocks the caller until the body finishes, clear and add calls from a
        /// worker keep the order in which they were made.
        /// </summary>
        private void ClearAvailableDSNs()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new ClearAvailableDSNDelegate(this.ClearAvailableDSNs), new object[] { });
                return;
            }

            cboDSN.Items.Clear();
        }

        private void ClearSQLServerInstances()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new ClearSQLServerInstancesDelegate(this.ClearSQLServerInstances), new object[] { });
                return;
            }

            cboInstance.Items.Clear();
        }

        private void ClearSQLServerDatabases()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new ClearSQLServerDatabasesDelegate(this.ClearSQLServerDatabases), new object[] { });
                return;
            }

            cboDatabase.Items.Clear();
        }

        /// <summary>
        /// The DSNInfo object itself is stored as the item, so later code can cast SelectedItem or
        /// Items[i] back to DSNInfo to read DSNName and Driver.
        /// </summary>
        private void AddDSNConnection(DSNInfo dsn)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new AddDSNDelegate(this.AddDSNConnection), new object[] { dsn });
                return;
            }

            cboDSN.Items.Add(dsn);

        }

        /// <summary>
        /// Items are SQLServerInfo objects; the rest of the code reads the chosen or typed server
        /// only through cboInstance.Text.
        /// </summary>
        private void AddSQLServerInstance(SQLServerInfo instance)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new AddSQLServerInstanceDelegate(this.AddSQLServerInstance), new object[] { instance });
                return;
            }

            cboInstance.Items.Add(instance);
        }

        /// <summary>
        /// Database entries are plain strings, which ParseIRDBConnectionString relies on when it
        /// casts each item to string to find the saved catalog.
        /// </summary>
        private void AddSQLServerDatabase(string dbName)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new AddSQLServerDatabaseDelegate(this.AddSQLServerDatabase), new object[] { dbName });
                return;
            }

            cboDatabase.Items.Add(dbName);
        }

        /// <summary>
        /// Shows or hides the spinner for SQL Server instance enumeration. Hiding uses Hidden,
        /// which keeps the image's layout space, whereas DisplayLoadingDBImage uses Collapsed,
        /// which gives the space back.
        /// </summary>
        private void DisplayLoadingImage(bool visible)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new DisplayLoadingDelegate(this.DisplayLoadingImage), new object[] { visible });
                return;
            }

            if (visible)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    imgLoading.Visibility = Visibility.Visible;
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    imgLoading.Visibility = Visibility.Hidden;
                }));
            }
        }

        /// <summary>
        /// imgLoadingDB also serves as a busy flag: cboDatabase_GotFocus starts no new database
        /// load while it is Visible, so it is made Visible before a load thread starts and
        /// collapsed when GetDatabases ends.
        /// </summary>
        private void DisplayLoadingDBImage(bool visible)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new DisplayLoadingDBDelegate(this.DisplayLoadingDBImage), new object[] { visible });
                return;
            }

            if (visible)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    imgLoadingDB.Visibility = Visibility.Visible;
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    imgLoadingDB.Visibility = Visibility.Collapsed;
                }));
            }
        }
                
        /// <summary>
        /// Enables the SQL login boxes for SQL authentication and disables them for Windows
        /// authentication.
        /// </summary>
        private void EnableDisableAuthFields(bool enable)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new EnableDisableAuthFieldsDelegate(this.EnableDisableAuthFields), new object[] { enable });
                return;
            }

            // While the window is not Visible the call does nothing and the boxes keep their
            // state; expSQLServer_Expanded re-applies the rule later through
            // cboAuthType_SelectionChanged.
            if (this.Visibility != System.Windows.Visibility.Visible)
                return;

            txtUserName.IsEnabled = enable;
            txtUserPassword.IsEnabled = enable;
        }
       
        private void frmBI4CloudConnectorConnectionStringHelper_Loaded(object sender, RoutedEventArgs e)
        {
            var comLibs = InitialiseComLibs();

            // list all ODBC connections that have a DSN registered against one of the Accounting Right Connectibility Drivers and that 
            // have an Accounting Right database registered with the DSN
            GetODBCConnections();

            // if we have an existing connection then we need to expand the ODBC or SQL Server expander and populate the fields
            if (!string.IsNullOrEmpty(IRDBConnectionString))
            {
                // ODBC strings are parsed right away because GetODBCConnections has just filled
                // the DSN list on this thread, so the saved DSN can be selected now; SQL Server
                // strings are left to bw_RunWorkerCompleted, after instance enumeration has
                // finished.
                if (comLibs.GetIRDBConnectionType(IRDBConnectionString).Equals("ODBC", StringComparison.CurrentCultureIgnoreCase))
                {
                    expODBC.IsExpanded = true;

                    ParseIRDBConnectionString();
                }
                else
                {
                    expSQLServer.IsExpanded = true;
                }
            }
            else
            {
                // With no saved string the ODBC section is the one opened.
                expODBC.IsExpanded = true;
            }

            // based on info from https://stackoverflow.com/questions/16149610/run-code-before-window-loaded/16149916#16149916
            // using a background thread to populate the SQL Server instances fixes the problem where the window is not repainted
            var bw = new BackgroundWorker();
            // The worker only runs GetSQLServerInstances, whose control updates go through the
            // dispatcher helpers; RunWorkerCompleted is raised back on the UI thread because the
            // worker was started from it.
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the UI thread after instance enumeration. Both buttons start disabled; Test is
        /// re-enabled whenever a saved string exists, whatever its type, while Save stays off until
        /// a test passes.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var comLibs = InitialiseComLibs();

            btnTest.IsEnabled = false;
            btnSave.IsEnabled = false;

            // if we have an existing connection then we need to expand the ODBC or SQL Server expander and populate the fields
            if (!string.IsNullOrEmpty(IRDBConnectionString))
            {
                if (!comLibs.GetIRDBConnectionType(IRDBConnectionString).Equals("ODBC", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Parsing here fills the SQL Server fields and, through GetDatabases, connects
                    // and loads the database list synchronously on the UI thread.
                    ParseIRDBConnectionString();
                }

                btnTest.IsEnabled = true;
            }
            else
            {
                btnTest.IsEnabled = false;
                btnSave.IsEnabled = false;
            }
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            GetSQLServerInstances();
        }

        /// <summary>
        /// Test is enabled only when database, instance, user name and password are all non-empty;
        /// this check ignores the authentication type, so with Windows authentication and blank
        /// login boxes it disables Test, unlike cboDatabase_LostFocus.
        /// </summary>
        private void txtUserName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(cboDatabase.Text))
            {
                if (!string.IsNullOrEmpty(cboInstance.Text))
                {
                    if (!string.IsNullOrEmpty(txtUserName.Text) && !string.IsNullOrEmpty(txtUserPassword.Password))
                    {
                        btnTest.IsEnabled = true;
                    }
                    else
                    {
                        btnTest.IsEnabled = false;
                    }
                }
                else
                {
                    btnTest.IsEnabled = false;
                }
            }
            else
            {
                btnTest.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same rule as txtUserName_LostFocus, applied when the password box loses focus.
        /// </summary>
        private void txtUserPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(cboDatabase.Text))
            {
                if (!string.IsNullOrEmpty(cboInstance.Text))
                {
                    if (!string.IsNullOrEmpty(txtUserName.Text) && !string.IsNullOrEmpty(txtUserPassword.Password))
                    {
                        btnTest.IsEnabled = true;
                    }
                    else
                    {
                        btnTest.IsEnabled = false;
                    }
                }
                else
                {
                    btnTest.IsEnabled = false;
                }
            }
            else
            {
                btnTest.IsEnabled = false;
            }
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread, so the spinner, clear and add calls all go through
        /// the dispatcher helpers.
        /// </summary>
        private void GetSQLServerInstances()
        {
            DisplayLoadingImage(true);

            // clear any existing SQL Server instance details
            ClearSQLServerInstances();

            try
            {
                // get the instance of SqlDataSourceEnumerator and call the 
                // GetDataSources method.
                System.Data.Sql.SqlDataSourceEnumerator instance =
                System.Data.Sql.SqlDataSourceEnumerator.Instance;
                // GetDataSources queries the network for visible SQL Server instances and returns
                // one row per instance with ServerName, InstanceName and Version columns.
                System.Data.DataTable table = instance.GetDataSources();

                foreach (System.Data.DataRow row in table.Rows)
                {
                    // The "as string" casts turn DBNull cells, such as the empty InstanceName of a
                    // default instance, into null instead of throwing.
                    var info = new SQLServerInfo()
                    {
                        ServerName = row["ServerName"] as string,
                        InstanceName = row["InstanceName"] as string,
                        Version = row["Version"] as string
                    };

                    AddSQLServerInstance(info);
                }
            }
            catch (Exception)
            {
                // On any failure the list is cleared again, so the user sees either the full
                // enumeration or an empty list, never a partial one.
                ClearSQLServerInstances();
            }
            finally
            {
                // The finally block hides the spinner on success and failure alike.
                DisplayLoadingImage(false);
            }
        }

        /// <summary>
        /// Fills the controls from IRDBConnectionString. The settings pattern must define named
        /// groups ConnectionType and ConnectionString; a string that does not match leaves every
        /// field and the Test button untouched. The tag is upper-cased before the switch, so "odbc"
        /// and "ODBC" both reach the ODBC case.
        /// </summary>
        private void ParseIRDBConnectionString() 
        {
            // check whether we have a new style connection string
            Regex isIRDBConnection = new Regex(Properties.Settings.Default.IRDBImportConnectionString);

            if (isIRDBConnection.IsMatch(IRDBConnectionString))
            {
                string connectionType = Regex.Match(IRDBConnectionString, Properties.Settings.Default.IRDBImportConnectionString).Groups["ConnectionType"].Value;
                string connectionString = Regex.Match(IRDBConnectionString, Properties.Settings.Default.IRDBImportConnectionString).Groups["ConnectionString"].Value;

                // handle connection type that we recognise
                switch (connectionType.ToUpper())
                {
                    case "SQLSERVER":
                        SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);

                        // When the saved string uses integrated security, the builder's UserID and
                        // Password come back as empty strings, so the GetDatabases call below
                        // takes its both-empty branch and also connects with a Windows login.
                        cboInstance.Text = builder.DataSource;
                        txtUserName.Text = builder.UserID;
                        txtUserPassword.Password = builder.Password;

                        // need to get all the available databases from the instance
                        GetDatabases(builder.DataSource, builder.UserID, builder.Password);

                        //now select the correct database
                        for (int i = 0; i < cboDatabase.Items.Count; i++)
                        {
                            // Catalog names are compared without regard to case, so a saved
                            // "Sales" selects a listed "SALES".
                            if ((cboDatabase.Items[i] as string).Equals(builder.InitialCatalog, StringComparison.CurrentCultureIgnoreCase))
                            {
                                cboDatabase.SelectedIndex = i;
                                break;
                            }
                        }

                        // now select the correct authentication type
                        for (int i = 0; i < cboAuthType.Items.Count; i++)
                        {
                            var authType = (cboAuthType.Items[i] as ComboBoxItem).Content as string;

                            // Authentication items are matched by label: SQL authentication
                            // selects the first item whose text starts with "SQL", integrated
                            // security the first item whose text does not.
                            if (!builder.IntegratedSecurity)
                            {
                                if (authType.StartsWith("SQL", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    cboAuthType.SelectedIndex = i;
                                    break;
                                }
                            }
                            else
                            {
                                if (!authType.StartsWith("SQL", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    cboAuthType.SelectedIndex = i;
                                    break;
                                }
                            }
                        }

                        // If the saved catalog was not among the loaded names, for example because
                        // GetDatabases could not connect and showed an error, the name is still
                        // typed into the editable box so it is kept.
                        if (cboDatabase.SelectedIndex < 0)
                        {
                            cboDatabase.Text = builder.InitialCatalog;
                        }

                        break;

                    case "ODBC":

                        // UID and PWD are read by their ODBC key names rather than through typed
                        // properties, and only the DSN name is used to find the list entry.
                        var odbcBuilder = new OdbcConnectionStringBuilder(connectionString);

                        // now select the correct ODBC connection
                        for (int i = 0; i < cboDSN.Items.Count; i++)
                        {
                            var dsn = cboDSN.Items[i] as DSNInfo;

                            // When no listed DSN matches, the selection is left as it was.
                            if (dsn.DSNName.Equals(odbcBuilder.Dsn, StringComparison.CurrentCultureIgnoreCase))
                            {
                                cboDSN.SelectedIndex = i;
                                break;
                            }
                        }

                        // now set the username and password
                        txtDSNUserName.Text = odbcBuilder["UID"] as string;
                        txtDSNPassword.Password = odbcBuilder["PWD"] as string;

                        break;


                    default:
                        // A tag that is neither SQLSERVER nor ODBC falls back to opening the ODBC
                        // section.
                        expODBC.IsExpanded = true;
                        break;
                }

                // enable the test button if we have everything we need
                btnTest.IsEnabled = true;

            }
        }

        /// <summary>
        /// Lists the database names on a server by connecting to master and reading sys.databases
        /// in name order. Only a both-empty pair selects Windows login: ("SRV", null, null) and
        /// ("SRV", "", "") use integrated security, while ("SRV", "user1", "") uses a SQL login
        /// with an empty password. It runs on a worker thread from cboDatabase_GotFocus or on the
        /// UI thread from ParseIRDBConnectionString, and in both cases adds names through
        /// AddSQLServerDatabase.
        /// </summary>
        private void GetDatabases(string datasource, string userName, string password)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = datasource;
            builder.InitialCatalog = "master";

            // first check whether we are doing a Windows or SQL server login authentication
            if (string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(password))
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.IntegratedSecurity = false;
                builder.UserID = userName;
                builder.Password = password;
            }

            // clear any existing SQL Server instance details
            ClearSQLServerDatabases();

            // The list is cleared before connecting, so a failure that happens before the first
            // row leaves it empty.
            try
            {
                // open up a connection and list all the available databases on the database server
                using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
                {
                    connection.Open();

                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.CommandType = System.Data.CommandType.Text;
                        command.CommandText = "SELECT * FROM sys.databases ORDER BY name";

                        using (var rs = command.ExecuteReader())
                        {
                            while (rs.Read())
                            {
                                // The column is looked up by name, so the column order of
                                // sys.databases does not matter.
                                AddSQLServerDatabase(rs.GetString(rs.GetOrdinal("name")));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // something happened - display the error message
                string message = string.Format(Properties.Resources.DataSourceError, ex.Message);
                // The exception text is shown through the DataSourceError format; names added
                // before a mid-read failure stay in the list.
                MessageBox.Show(message, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Collapsing the DB spinner in finally always releases the busy flag that
                // cboDatabase_GotFocus checks, even when the load came from
                // ParseIRDBConnectionString, which never showed it.
                DisplayLoadingDBImage(false);
            }
        }

        /// <summary>
        /// Refills the DSN list on the calling thread with whatever ComLibs.GetODBCConnections
        /// returns; the Loaded handler calls it before parsing an ODBC string so the saved DSN can
        /// be found.
        /// </summary>
        private void GetODBCConnections()
        {
            var comLibs = InitialiseComLibs();
            ClearAvailableDSNs();

            foreach (var conn in comLibs.GetODBCConnections())
            {
                AddDSNConnection(conn);
            }
        }

        /// <summary>
        /// Selecting all text on focus lets a typed value replace the old one instead of being
        /// appended to it.
        /// </summary>
        private void txtUserName_GotFocus(object sender, RoutedEventArgs e)
        {
            txtUserName.SelectAll();
        }

        private void txtUserPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            txtUserPassword.SelectAll();
        }

        /// <summary>
        /// Starts a database load when the user enters an empty database box, no load is running
        /// and an instance has been given; if the box already holds text nothing is reloaded.
        /// </summary>
        private void cboDatabase_GotFocus(object sender, RoutedEventArgs e)
        {
            string userName = null;
            string password = null;

            //only do this if we don't have any databases populated and none are being loaded
            if (string.IsNullOrEmpty(cboDatabase.Text) && imgLoadingDB.Visibility != Visibility.Visible)
            {
                if (!string.IsNullOrEmpty(cboInstance.Text))
                {
                    // With SQL authentication both login boxes must be filled before loading;
                    // otherwise nothing starts and the list stays empty until the user comes back
                    // with them filled.
                    var authType = (cboAuthType.SelectedItem as ComboBoxItem).Content as string;
                    var instance = cboInstance.Text;

                    //if we are using SQL Server authentication credentials, then only do this if we have a username and password
                    //otherwise just assume Windows authentication
                    if (authType.StartsWith("SQL", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (!string.IsNullOrEmpty(txtUserName.Text) && !string.IsNullOrEmpty(txtUserPassword.Password))
                        {
                            userName = txtUserName.Text;
                            password = txtUserPassword.Password;

                            // The spinner is made Visible before the thread starts, so a second
                            // focus event arriving during the load sees the busy flag and starts
                            // no second thread.
                            DisplayLoadingDBImage(true);

                            // Instance and credentials are copied into locals before the thread
                            // starts, so the thread never reads controls; its updates reach the UI
                            // through the dispatcher helpers.
                            Thread thread = new Thread(() => GetDatabases(instance, userName, password));
                            thread.Start();
                        }
                    }
                    else
                    {
                        DisplayLoadingDBImage(true);

                        Thread thread = new Thread(() => GetDatabases(instance, null, null));
                        thread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Save is disabled before every test and turned back on only when the test passes. The SQL
        /// Server section is checked first, so if both sections are open the SQL Server settings
        /// are the ones tested.
        /// </summary>
        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            string message = null;
            string authType = null;
            var comLibs = InitialiseComLibs();

            // while testing disable the save button to force the user to also check the test
            btnSave.IsEnabled = false;

            // trying SQL Server connection
            if (expSQLServer.IsExpanded)
            {
                // Only DataSource is filled in on the SQLServerInfo passed to the test; the
                // database and login are passed as separate arguments.
                var instance = new SQLServerInfo { DataSource = cboInstance.Text };
                authType = (cboAuthType.SelectedItem as ComboBoxItem).Content as string;

                // check whether they have selected Windows authentication and thus will need to use an ODBC connection
                if (!authType.StartsWith("SQL", StringComparison.CurrentCultureIgnoreCase))
                {
                    // if this is a standalone version then display a warning
                    if (comLibs.ReadINIFile(Properties.Settings.Default.SettingsINIFile, Properties.Resources.ApplicationName, "RuntimeMode") != null && comLibs.ReadINIFile(Properties.Settings.Default.SettingsINIFile, Properties.Resources.ApplicationName, "RuntimeMode").Equals("S"))
                    {
                        // The warning appears when Windows authentication is chosen and the INI
                        // RuntimeMode value is "S"; the connection test still runs afterwards.
                        MessageBox.Show(Properties.Resources.SelectWindowsAuthCompanyFile, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }

                // The login box values are passed in both authentication modes, with the
                // authentication label telling TestConnection which mode was chosen.
                if (comLibs.TestConnection(ComLibs.ConnectionType.CONN_SQLSERVER, authType, null, instance, txtUserName.Text, txtUserPassword.Password, cboDatabase.Text, ref message))
                {
                    btnSave.IsEnabled = true;
                    MessageBox.Show(Properties.Resources.DataSourceConnectionSuccessful, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show(string.Format(Properties.Resources.DataSourceError, message), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else if (expODBC.IsExpanded)
            {
                // The ODBC test passes the selected DSNInfo and the DSN login boxes, with no
                // authentication label, instance or database.
                if (comLibs.TestConnection(ComLibs.ConnectionType.CONN_ODBC, null, cboDSN.SelectedItem as DSNInfo, null, txtDSNUserName.Text, txtDSNPassword.Password, null, ref message))
                {
                    btnSave.IsEnabled = true;
                    MessageBox.Show(Properties.Resources.DataSourceConnectionSuccessful, Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show(string.Format(Properties.Resources.DataSourceError, message), Properties.Resources.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Keeps only the first line of a multi-line message: "Login failed.\r\nDetails" becomes
        /// "Login failed.". Text without a "\r\n" pair is returned unchanged, even if it contains a
        /// lone '\n'.
        /// </summary>
        private string FormatErrorMessage(string message)
        {
            char[] delimiter = new char[] { '\r', '\n' };

            if (message.Contains("\r\n"))
            {
                message = message.Split(delimiter)[0];
            }

            return message;
        }

        /// <summary>
        /// Unlike the login-box handlers, this rule checks the authentication type: Windows
        /// authentication enables Test with just an instance and a database, while SQL
        /// authentication also needs both login boxes filled.
        /// </summary>
        private void cboDatabase_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(cboDatabase.Text))
            {
                if (!string.IsNullOrEmpty(cboInstance.Text))
                {
                    var authType = (cboAuthType.SelectedItem as ComboBoxItem).Content as string;

                    if (authType.StartsWith("SQL", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (!string.IsNullOrEmpty(txtUserName.Text) && !string.IsNullOrEmpty(txtUserPassword.Password))
                        {
                            btnTest.IsEnabled = true;
                        }
                        else
                        {
                            btnTest.IsEnabled = false;
                        }
                    }
                    else
                    {
                        btnTest.IsEnabled = true;
                    }
                }
                else
                {
                    btnTest.IsEnabled = false;
                }
            }
            else
            {
                btnTest.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same rule as cboDatabase_LostFocus, but a selected index also counts when the box text
        /// is still empty.
        /// </summary>
        private void cboDatabase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // handle the case where the drop-down isn't displayed or the user has selected an actual item from the drop-down list
            if (!string.IsNullOrEmpty(cboDatabase.Text) || cboDatabase.SelectedIndex >= 0)
            {
                if (!string.IsNullOrEmpty(cboInstance.Text))
                {
                    var authType = (cboAuthType.SelectedItem as ComboBoxItem).Content as string;

                    if (authType.StartsWith("SQL", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (!string.IsNullOrEmpty(txtUserName.Text) && !string.IsNullOrEmpty(txtUserPassword.Password))
                        {
                            btnTest.IsEnabled = true;
                        }
                        else
                        {
                            btnTest.IsEnabled = false;
                        }
                    }
                    else
                    {
                        btnTest.IsEnabled = true;
                    }
                }
                else
                {
                    btnTest.IsEnabled = false;
                }
            }
            else
            {
                btnTest.IsEnabled = false;
            }
        }

        private void txtDSNPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            txtDSNPassword.SelectAll();
        }

        private void txtDSNUserName_GotFocus(object sender, RoutedEventArgs e)
        {
            txtDSNUserName.SelectAll();
        }

        /// <summary>
        /// ODBC rule: a DSN, typed or selected, and both DSN login boxes must be non-empty. The
        /// same check runs when either login box or the DSN box loses focus and when the DSN
        /// selection changes, so the last of these events decides the Test button's state.
        /// </summary>
        private void txtDSNUserName_LostFocus(object sender, RoutedEventArgs e)
        {
            // handle the case where the drop-down isn't displayed or the user has selected an actual item from the drop-down list
            if (!string.IsNullOrEmpty(cboDSN.Text) || cboDSN.SelectedIndex >= 0)
            {
                if (!string.IsNullOrEmpty(txtDSNUserName.Text))
                {
                    if (!string.IsNullOrEmpty(txtDSNPassword.Password))
                    {
                        btnTest.IsEnabled = true;
                    }
                    else
                    {
                        btnTest.IsEnabled = false;
                    }
                }
                else
                {
                    btnTest.IsEnabled = false;
                }
            }
            else
            {
                btnTest.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same ODBC rule as txtDSNUserName_LostFocus, applied when the password box loses focus.
        /// </summary>
        private void txtDSNPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            // handle the case where the drop-down isn't displayed or the user has selected an actual item from the drop-down list
            if (!string.IsNullOrEmpty(cboDSN.Text) || cboDSN.SelectedIndex >= 0)
            {
                if (!string.IsNullOrEmpty(txtDSNUserName.Text))
                {
                    if (!string.IsNullOrEmpty(txtDSNPassword.Password))
                    {
                        btnTest.IsEnabled = true;
                    }
                    else
                    {
                        btnTest.IsEnabled = false;
                    }
                }
                else
                {
                    btnTest.IsEnabled = false;
                }
            }
            else
            {
                btnTest.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same ODBC rule, applied when the DSN box loses focus.
        /// </summary>
        private void cboDSN_LostFocus(object sender, RoutedEventArgs e)
        {
            // handle the case where the drop-down isn't displayed or the user has selected an actual item from the drop-down list
            if (!string.IsNullOrEmpty(cboDSN.Text) || cboDSN.SelectedIndex >= 0)
            {
                if (!string.IsNullOrEmpty(txtDSNUserName.Text))
                {
                    if (!string.IsNullOrEmpty(txtDSNPassword.Password))
                    {
                        btnTest.IsEnabled = true;
                    }
                    else
                    {
                        btnTest.IsEnabled = false;
                    }
                }
                else
                {
                    btnTest.IsEnabled = false;
                }
            }
            else
            {
                btnTest.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same ODBC rule, applied when a DSN is picked from the list.
        /// </summary>
        private void cboDSN_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // handle the case where the drop-down isn't displayed or the user has selected an actual item from the drop-down list
            if (!string.IsNullOrEmpty(cboDSN.Text) || cboDSN.SelectedIndex >= 0)
            {
                if (!string.IsNullOrEmpty(txtDSNUserName.Text))
                {
                    if (!string.IsNullOrEmpty(txtDSNPassword.Password))
                    {
                        btnTest.IsEnabled = true;
                    }
                    else
                    {
                        btnTest.IsEnabled = false;
                    }
                }
                else
                {
                    btnTest.IsEnabled = false;
                }
            }
            else
            {
                btnTest.IsEnabled = false;
            }
        }

        /// <summary>
        /// Builds the provider string from the open section, tags it with its type and hands it
        /// back through IRDBConnectionString.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string connType = null;
            string connString = null;

            // save our connection string
            if (expODBC.IsExpanded)
            {
                connType = "ODBC";

                // Both DSN and Driver are taken from the selected DSNInfo, so a later parse can
                // match the DSN name against the list again.
                var builder = new OdbcConnectionStringBuilder()
                {
                    Dsn = (cboDSN.SelectedItem as DSNInfo).DSNName,
                    Driver = (cboDSN.SelectedItem as DSNInfo).Driver
                };

                builder["UID"] = txtDSNUserName.Text;
                builder["PWD"] = txtDSNPassword.Password;

                // The settings format takes the type tag as {0} and the provider string as {1},
                // and its output must match the IRDBImportConnectionString pattern for
                // ParseIRDBConnectionString to read it back.
                connString = string.Format(Properties.Settings.Default.IRDBConnectionString, connType, builder.ConnectionString);
            }

            // This is checked after the ODBC section, so if both are open the SQL Server string
            // replaces the ODBC one; if neither is open connString stays null and the property is
            // set to null.
            if (expSQLServer.IsExpanded)
            {
                connType = "SQLSERVER";
                var builder = new SqlConnectionStringBuilder() { DataSource = cboInstance.Text };

                var authType = (cboAuthType.SelectedItem as ComboBoxItem).Content as string;
                if (authType.StartsWith("SQL", StringComparison.CurrentCultureIgnoreCase))
                {
                    builder.IntegratedSecurity = false;
                    builder.UserID = txtUserName.Text;
                    builder.Password = txtUserPassword.Password;
                }
                else
                {
                    // With integrated security no user or password is written, so on reload the
                    // builder returns empty values and the login boxes are left blank.
                    builder.IntegratedSecurity = true;
                }

                builder.InitialCatalog = cboDatabase.Text;

                connString = string.Format(Properties.Settings.Default.IRDBConnectionString, connType, builder.ConnectionString);
            }

            IRDBConnectionString = connString;
            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog with a false result and leaves IRDBConnectionString unchanged.
            DialogResult = false;
        }

        /// <summary>
        /// A negative index means nothing is selected, in which case the login boxes are left as
        /// they are.
        /// </summary>
        private void cboAuthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // handle the case where the selected index is valid
            if (cboAuthType.SelectedIndex >= 0)
            {
                var authType = (cboAuthType.SelectedItem as ComboBoxItem).Content as string;

                if (authType.StartsWith("SQL", StringComparison.CurrentCultureIgnoreCase))
                {
                    EnableDisableAuthFields(true);
                }
                else
                {
                    EnableDisableAuthFields(false);
                }
            }
        }

        private void expSQLServer_Expanded(object sender, RoutedEventArgs e)
        {
            // Re-applies the authentication rule whenever the SQL Server section opens, passing
            // null arguments because the handler reads only cboAuthType; this also covers calls
            // that EnableDisableAuthFields ignored while the window was not Visible.
            this.cboAuthType_SelectionChanged(this, null);
        }
    }
}
