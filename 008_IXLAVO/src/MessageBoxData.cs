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
