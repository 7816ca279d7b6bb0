/*
 * Decodes a brace-wrapped, base64, gzip-compressed connection string from the first argument and
 * tests it by opening an ODBC connection, reporting the result through the exit code.
 */
using System;
using System.Text;
using System.Data.Odbc;

namespace IXLAVO {
    class Program {
        static void Main(string[] args) {
            if (args.Length == 0) {
                Console.Error.WriteLine("Usage: TestDSNConnect32.exe {Encoded Connection String}");
                Environment.Exit(-1);
            }
            string cs = InflateString(args[0]);
            try {
                // The connection is opened only to prove it works, then disposed at once.
                using (OdbcConnection myConn = new OdbcConnection(cs)) {
                    myConn.Open();
                }
                Environment.Exit(0); // Signal correctness by returning code 0
            } catch (Exception ex) {
                // The error text is UTF-8, base64-encoded and wrapped in braces, the same framing
                // as the input.
                Console.Error.WriteLine($"{{{Convert.ToBase64String(Encoding.UTF8.GetBytes(ex.Message))}}}");
                Environment.Exit(-1);
            }
        }
        /// <summary>
        /// For "{abc}", the start is 1 and the length is LastIndexOf('}') minus 1, which is 3,
        /// leaving "abc".
        /// </summary>
        static string InflateString(string s) {
            //Remove the curly brackets around the string
            s = s.Substring(s.IndexOf('{', 0, 1) + 1, s.LastIndexOf('}')-1);
            using (var compressedStream = new System.IO.MemoryStream(Convert.FromBase64String(s)))
            using (var zipStream = new System.IO.Compression.GZipStream(compressedStream, System.IO.Compression.CompressionMode.Decompress))
            using (var streamReader = new System.IO.StreamReader(zipStream, System.Text.Encoding.UTF8, true))
                return streamReader.ReadToEnd();
        }
    }
}
