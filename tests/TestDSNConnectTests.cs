/*
 * Runs both builds of TestDSNConnect under Mono with a connection string passed as
 * gzip-compressed, base64-encoded UTF-8 inside braces. A good string must exit with 0. A bad
 * driver exits with 255 and writes its error to stderr as base64 inside braces; the test decodes
 * that without decompressing it. No argument at all exits with 255 and prints the usage line.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace IXLAVO.Tests
{
    public class TestDSNConnectTests
    {
        /// <summary>
        /// The braces wrap the base64 of the gzip data; the gzip stream is closed before ToArray so
        /// the compressed bytes are complete.
        /// </summary>
        static string Encode(string connectionString)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(connectionString);
                    gz.Write(bytes, 0, bytes.Length);
                }
                return "{" + Convert.ToBase64String(ms.ToArray()) + "}";
            }
        }

        [Theory]
        [InlineData("TestDSNConnect64.exe")]
        [InlineData("TestDSNConnect32.exe")]
        public void OpensGoodConnectionAndReportsBadOne(string exe)
        {
            string file = TestSupport.CreateCompanyFile(Path.Combine(TestSupport.NewFolder(), "company.db"), "CREATE TABLE Accounts(ID INTEGER)");
            string stdout, stderr;

            // The tripled braces give a driver inside one pair of braces, in the form
            // Driver={MYOAU1001};Database= followed by the file path.
            Assert.Equal(0, TestSupport.RunProgram(exe, Encode(string.Format("Driver={{{0}}};Database={1}", TestSupport.MYOBDriver, file)), out stdout, out stderr));

            Assert.Equal(255, TestSupport.RunProgram(exe, Encode("Driver={No Such Driver};Database=" + file), out stdout, out stderr));
            string encoded = stderr.Trim();
            Assert.StartsWith("{", encoded);
            Assert.EndsWith("}", encoded);
            // The error reply is plain base64 inside the braces, with no gzip layer, so only the
            // braces are stripped before decoding.
            string message = Encoding.UTF8.GetString(Convert.FromBase64String(encoded.Substring(1, encoded.Length - 2)));
            Assert.Contains("No Such Driver", message);
        }

        [Theory]
        [InlineData("TestDSNConnect64.exe")]
        [InlineData("TestDSNConnect32.exe")]
        public void WithoutArgumentPrintsUsage(string exe)
        {
            string stdout, stderr;
            // An empty argument string gives the same 255 exit as a failed connection, and the
            // usage line names the exe as run.
            Assert.Equal(255, TestSupport.RunProgram(exe, "", out stdout, out stderr));
            Assert.Contains("Usage: " + exe + " {Encoded Connection String}", stderr);
        }
    }
}
