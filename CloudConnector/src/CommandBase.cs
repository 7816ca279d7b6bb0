using System;
using System.Windows.Input;
using System.Windows.Markup;

namespace IXLAVO
{
    /// <summary>
    /// Base of the tray commands. As a markup extension, XAML names a command by its class
    /// ({local:ExitProgramCommand}) and gets the one shared instance of it.
    /// </summary>
    public abstract class CommandBase<T> : MarkupExtension, ICommand where T : class, new()
    {
        private static T command;

        /// <summary>
        /// Asks again whether the command can run whenever WPF requeries its commands.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return command ?? (command = new T());
        }

        public abstract void Execute(object parameter);

        public abstract bool CanExecute(object parameter);
    }
}
