using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;

namespace IXLAVO.Tests
{
    /// <summary>
    /// Paths of the built programs, running them under Mono, company files for the SQLite ODBC
    /// stand-in driver that setup.sh registers as MYOAU1001, and user DSNs as Windows lists them.
    /// </summary>
    static class TestSupport
    {
        public const string MYOBDriver = "MYOAU1001";

        public static string RepoRoot
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "IXLAVO.slnx")))
                {
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                }
                return dir;
            }
        }

        public static string Bin
        {
            get { return Path.Combine(RepoRoot, "bin"); }
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ixlavo-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Runs a program of bin/ under Mono; environment adds variables for that process only.
        /// </summary>
        public static int RunProgram(string exe, string arguments, out string stdout, out string stderr, IDictionary<string, string> environment = null)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            if (environment != null)
            {
                foreach (KeyValuePair<string, string> variable in environment)
                {
                    info.EnvironmentVariables[variable.Key] = variable.Value;
                }
            }
            using (Process process = Process.Start(info))
            {
                var err = process.StandardError.ReadToEndAsync();
                stdout = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                stderr = err.Result;
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Lists a user DSN with its driver under HKCU\SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources (in
        /// Mono's registry), where the program reads the DSNs; a null driver removes it. unixODBC,
        /// which opens it here, reads it from the DSN file that ODBCINI names.
        /// </summary>
        public static void UserDSN(string name, string driver)
        {
            using (RegistryKey dataSources = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources"))
            {
                if (driver == null)
                {
                    dataSources.DeleteValue(name, false);
                }
                else
                {
                    dataSources.SetValue(name, driver);
                }
            }
        }

        /// <summary>
        /// Creates an SQLite company file and runs the given statements in it.
        /// </summary>
        public static string CreateCompanyFile(string path, params string[] statements)
        {
            using (OdbcConnection connection = new OdbcConnection(string.Format("Driver={{{0}}};Database={1}", MYOBDriver, path)))
            {
                connection.Open();
                foreach (string sql in statements)
                {
                    using (OdbcCommand command = new OdbcCommand(sql, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// MessageBox.Show blocks until the box is closed, so a task closes the first box shown;
        /// its result is the box's caption (null when none is shown within 30 seconds).
        /// </summary>
        public static Task<string> CloseMessageBox()
        {
            return Task.Run(() =>
            {
                for (int i = 0; i < 300; i++)
                {
                    Thread.Sleep(100);
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault();
                    if (box != null && box.Visible)
                    {
                        box.BeginInvoke(new Action(box.Close));
                        return box.Text;
                    }
                }
                return null;
            });
        }
    }
}
