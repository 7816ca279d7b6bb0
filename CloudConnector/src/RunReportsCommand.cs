/*
 * Opens the reporting web address chosen by Globals.DevServerMode: the development parent URL when
 * it is true, the normal one otherwise. Execute tries two ways to start it, and CanExecute always
 * returns true.
 */
using System;
using System.Diagnostics;

namespace IXLAVO
{
    /// <summary>
    /// Runs reports i.e. opens the IXLAVO web app in the browser
    /// </summary>
    public class RunReportsCommand : CommandBase<RunReportsCommand>
    {
        public RunReportsCommand() { }

        public RunReportsCommand(object parameter)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            try
            {
                using (var process = new Process())
                {
                    process.StartInfo.FileName = Globals.DevServerMode == true ? Properties.Settings.Default.DevBIForMYOBParentURL : Properties.Settings.Default.BIForMYOBParentURL;
                    // The first attempt starts the URL itself as the process file name.
                    try
                    {
                        process.Start();
                    }
                    catch (Exception)
                    {
                        // If that start throws, the same URL is handed as an argument to
                        // IExplore.exe instead.
                        var startInfo = new ProcessStartInfo("IExplore.exe", Globals.DevServerMode == true ? Properties.Settings.Default.DevBIForMYOBParentURL : Properties.Settings.Default.BIForMYOBParentURL);
                        process.StartInfo = startInfo;
                        process.Start();
                    }
                }
            }
            catch (Exception)
            {
                // Reached when the fallback start also throws; the user sees an error box and
                // nothing is rethrown.
                System.Windows.MessageBox.Show(Properties.Resources.CannotOpenBrowserMessage, Properties.Resources.ApplicationName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }
    }
}
