/*
 * Closes the application: Execute builds a MainWindow, makes sure its directories exist, and
 * resets jobs only for an organisation lookup that succeeded and has an ID, then logs the close
 * time and ends the process. CanExecute always returns true.
 */
using System;
using System.Runtime.Serialization.Json;

namespace IXLAVO
{
    public class ExitProgramCommand : CommandBase<ExitProgramCommand>
    {
        public ExitProgramCommand() { }

        public ExitProgramCommand(object parameter)
        {

        }

        public override void Execute(object parameter)
        {
            var MainWindow = new MainWindow(true);

            MainWindow.CreateDirectories();

            var Organisation = MainWindow.GetOrganisation();

            // Item1 must be true and both Item3 and its ID non-null, so a failed lookup skips the
            // reset.
            if (Organisation.Item1 == true && Organisation.Item3 != null && Organisation.Item3.IROrganisationID != null)
            {
                MainWindow.ResetJobs();
            }

            MainWindow.WriteLogEntry(string.Format("Application closed at: {0:dd/MM/yyyy HH:mm:ss}", DateTime.Now));
            Environment.Exit(0);
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
