/*
 * Checks whether an ODBC connection string can open a connection, signalled by exit code 0 on
 * success and -1 otherwise. The argument is a brace-wrapped Base64 string of GZip-compressed UTF-8
 * text. InflateString unwraps and decompresses it, then Main opens and closes the connection.
 */
using System;
using System.Data.Odbc;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace IXLAVO
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: TestDSNConnect64.exe {Encoded Connection String}");
                Environment.Exit(-1);
            }

            // Runs outside the try, so a malformed argument raises an unhandled exception rather
            // than the braced error output.
            string myConnectionString = InflateString(args[0]);

            try
            {
                using (OdbcConnection myConnection = new OdbcConnection(myConnectionString))
                {
                    myConnection.Open();
                }
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                // Mirrors the input format: braces around Base64 of the message's UTF-8 bytes.
                Console.Error.WriteLine("{" + Convert.ToBase64String(Encoding.UTF8.GetBytes(ex.Message)) + "}");
                Environment.Exit(-1);
            }
        }
        static string InflateString(string s)
        {
            // IndexOf checks only the first character; for "{abc}" start is 1 and length is 4 - 1
            // = 3, giving "abc".
            s = s.Substring(s.IndexOf('{', 0, 1) + 1, s.LastIndexOf('}') - 1);
            using (MemoryStream compressedStream = new MemoryStream(Convert.FromBase64String(s)))
            {
                using (GZipStream zipStream = new GZipStream(compressedStream, CompressionMode.Decompress))
                {
                    using (StreamReader streamReader = new StreamReader(zipStream, Encoding.UTF8, true))
                    {
                        return streamReader.ReadToEnd();
                    }
                }
            }
        }
    }
}
