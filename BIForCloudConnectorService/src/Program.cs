using System;
using System.ServiceProcess;


namespace IXLAVO
{
    /// <summary>
    /// Entry point of the service exe.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Runs the service through ServiceBase.Run, as the service host calls it (the Windows
        /// service manager, or mono-service). With /interactive (or -interactive, any case) the
        /// service starts in this process and runs until the process is ended. Under Mono
        /// Environment.UserInteractive is always false, so the switch is the way to ask for it.
        /// </summary>
        static void Main(string[] args)
        {
            BIForCloudConnectorService service = new BIForCloudConnectorService();

            if (Environment.UserInteractive || Array.Exists(args, arg => arg.Equals("/interactive", StringComparison.CurrentCultureIgnoreCase) || arg.Equals("-interactive", StringComparison.CurrentCultureIgnoreCase)))
            {
                service.OnInteractiveStartStop(args);
            }

            ServiceBase.Run(service);
        }
    }
}
