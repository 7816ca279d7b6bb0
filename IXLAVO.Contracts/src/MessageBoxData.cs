namespace IXLAVO
{
    /// <summary>
    /// Result from a message box, plus an optional payload.
    /// </summary>
    public class MessageBoxData
    {
        public enum PostMessageBoxAction
        {
            NoAction = 0,
            Proceed
        };

        public object Data { get; set; }
        public PostMessageBoxAction Action { get; set; }
        /// <summary>
        /// The text, buttons and icon of a message box that Extract asks the window to show. The
        /// two WPF-typed members make this class load PresentationFramework, so code that runs
        /// without WPF (the service) must not touch it.
        /// </summary>
        public string Message { get; set; }
        public System.Windows.MessageBoxButton Button { get; set; }
        public System.Windows.MessageBoxImage Image { get; set; }

        /// <summary>
        /// The default is NoAction with no data.
        /// </summary>
        public MessageBoxData()
        {
            Data = null;
            Action = PostMessageBoxAction.NoAction;
        }
        /// <summary>
        /// When no action is given, it falls back to NoAction.
        /// </summary>
        public MessageBoxData(object data, PostMessageBoxAction action = PostMessageBoxAction.NoAction)
        {
            Data = data;
            Action = action;
        }
    }
}
