using System;

namespace IXLAVO
{
    /// <summary>
    /// Command that opens the main utility (invoked by right-clicking the tray icon and selecting open)
    /// </summary>
    public class OpenUtilityCommand : CommandBase<OpenUtilityCommand>
    {
        private MainWindow window;

        //Role of this variable is to ensure that only one instance of the utility window can be open at a time
        private bool CanOpen = true;

        public OpenUtilityCommand() { }

        /// <summary>
        /// Specifies that the program can be opened again once it is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void window_Closed(object sender, EventArgs e)
        {
            CanOpen = true;
        }

        /// <summary>
        /// Specifies that the program cannot be opened whilst another instance of the program is still running
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void window_Activated(object sender, EventArgs e)
        {
            CanOpen = false;
        }

        public OpenUtilityCommand(object parameter)
        {
        }

        public override bool CanExecute(object parameter)
        {
            // This is false only from the window's first activation until it closes, so a second
            // call before activation can still open another window.
            return CanOpen;
        }

        /// <summary>
        /// Method that actually opens the MainWindow
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // Each run replaces window, so the handlers track only the most recently opened window.
            window = new MainWindow(true);
            window.Activated += window_Activated;
            window.Closed += window_Closed;
            window.Show();
        }
    }
}
