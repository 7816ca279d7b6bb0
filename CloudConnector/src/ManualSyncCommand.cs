using System.Threading;
using Hardcodet.Wpf.TaskbarNotification;
using System.Windows;
using System;
using System.IO;
using System.Reflection;

namespace IXLAVO
{
    using ComLibs;
    /// <summary>
    /// Class that will manually start and perform a MYOB manual sync
    /// </summary>
    public class ManualSyncCommand : CommandBase<ManualSyncCommand>
    {
        private string ApplicationPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// Values are passed by position, so their order must match the ComLibs constructor
        /// parameters.
        /// </summary>
        private ComLibs InitialiseComLibs()
        {
            return new ComLibs(Assembly.GetExecutingAssembly().GetName().Name, Properties.Resources.ApplicationName, Properties.Settings.Default.MYOBProviderModel, Properties.Settings.Default.MYOBConnectionString, Properties.Settings.Default.MYOBConnectionStringNoPrompt, Properties.Settings.Default.MYOBODBCDriverSignature, Properties.Settings.Default.IRDBImportConnectionString, Properties.Settings.Default.IRDBTemplate, Properties.Settings.Default.CustomSQLTemplate, Properties.Settings.Default.AdvancedIRDBTemplate, Properties.Settings.Default.BIForMYOBParentURL, Properties.Settings.Default.MYOBInvalidODBCDriverMessage, Properties.Settings.Default.MYOBInvalidLoginDriverMessage, Properties.Resources.CannotCreateDirectoryMessage, Properties.Resources.CannotDownloadExtractTemplateMessage, Properties.Resources.InvalidCompanyFileConnection, Properties.Resources.NoCompanyFileDataDownloaded, Properties.Resources.NoCompanyFilesFound, Properties.Resources.InvalidCountryMessage, Properties.Settings.Default.BetaVersion, Properties.Settings.Default.DevBIForMYOBParentURL, Globals.DevServerMode, Globals.CountrySubstitutions, Properties.Settings.Default.SettingsINIFile, Properties.Resources.ApplicationName, null);
        }

        private bool SyncInProgress { get; set; }

        public ManualSyncCommand() { }

        public ManualSyncCommand(object parameter)
        {
        }
        public override bool CanExecute(object parameter)
        {
            var comLibs = InitialiseComLibs();

            // A sync counts as in progress only when the INI "Sync" key equals "Y" exactly; a
            // missing key or any other value, including "y", allows a new sync.
            if (comLibs.ReadINIFile(Path.Combine(this.ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync") != null && comLibs.ReadINIFile(Path.Combine(this.ApplicationPath, Properties.Settings.Default.SettingsINIFile), Properties.Resources.ApplicationName, "Sync").Equals("Y"))
            {
                SyncInProgress = true;
            }
            else
            {
                SyncInProgress = false;
            }
            // SyncInProgress is overwritten from the file on every query, so the value set in
            // StartExtract holds only until the next CanExecute call.
            return !SyncInProgress;
        }

        /// <summary>
        /// Method that actually performs the sync
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // A new MainWindow is built on each run to reach the tray icon resource and the sync
            // methods; this code does not show it, and closes it when the run ends.
            var MainWindow = new MainWindow(true);
            // FindResource throws if the key is missing, and the cast gives null if the resource
            // is not a TaskbarIcon.
            TaskbarIcon tbi = MainWindow.FindResource("TrayIcon") as TaskbarIcon;

            //If user still needs to go through the login process, show a balloon tip saying "Please log in first".
            if (!MainWindow.AuthFileExists())
            {
                tbi.ShowBalloonTip(Properties.Resources.ApplicationName, string.Format(Properties.Resources.PleaseLogIn, Properties.Resources.ApplicationName), BalloonIcon.Error);
                MainWindow.Close();
            }
            else
            {
                // Running the sync on its own thread returns control to the tray command straight
                // away.
                var t = new Thread(new ParameterizedThreadStart(this.StartExtract));
                //We use this property to ensure that the sync is performed at a priority below (not at the expense of) other services or programs
                t.Priority = ThreadPriority.BelowNormal;
                t.Start(MainWindow);
            }
        }

        /// <summary>
        /// Runs on the worker thread with the MainWindow created in Execute as its argument.
        /// </summary>
        private void StartExtract(object o)
        {
            var MainWindow = o as MainWindow;
            TaskbarIcon tbi = MainWindow.Dispatcher.Invoke(() => MainWindow.FindResource("TrayIcon")) as TaskbarIcon;
            tbi.ShowBalloonTip(Properties.Resources.ApplicationName, Properties.Resources.SilentExtractStart, BalloonIcon.Info);
            SyncInProgress = true;

            MainWindow.SilentSync(tbi);

            //Once manual sync is completed, let the users know via a balloon tip
            SyncInProgress = false;
            tbi.ShowBalloonTip(Properties.Resources.ApplicationName, Properties.Resources.SilentExtractComplete, BalloonIcon.Info);
            MainWindow.Dispatcher.Invoke(() => MainWindow.Close());
        }
    }
}
