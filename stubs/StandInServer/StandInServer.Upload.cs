// Stand-in for the SOAP 1.1 upload service ({prefix}UploadFile.asmx, namespace http://tempuri.org/)
// that the extract uploads through: ReceiveExtract writes each chunk at its offset into the upload
// folder, DecompressArchive checks that the uploaded file is a readable zip and unpacks it there.
// Both are recorded (the chunk by its length, not its bytes).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public partial class StandInServer
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";

        private Reply Upload(HttpListenerRequest request, string text)
        {
            XElement operation = XDocument.Parse(text).Root.Element(Soap + "Body").Elements().First();
            string name = operation.Name.LocalName;
            string fileName = (string)operation.Element(Tempuri + "fileName");
            JObject call = new JObject { ["fileName"] = fileName };
            JToken fail;
            lock (stateLock)
            {
                fail = Member(Member(LoadState(), "Fail"), name);
            }
            bool result = false;
            if (name == "ReceiveExtract")
            {
                byte[] buffer = Convert.FromBase64String((string)operation.Element(Tempuri + "buffer") ?? String.Empty);
                long offset = (long)operation.Element(Tempuri + "fileOffSet");
                call["fileOffSet"] = offset;
                call["Length"] = buffer.Length;
                if (fail == null)
                {
                    Directory.CreateDirectory(uploadFolder);
                    using (FileStream stream = new FileStream(UploadPath(fileName), offset == 0 ? FileMode.Create : FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        stream.Seek(offset, SeekOrigin.Begin);
                        stream.Write(buffer, 0, buffer.Length);
                    }
                    result = true;
                }
            }
            else if (name == "DecompressArchive")
            {
                bool passwordProtect = (bool)operation.Element(Tempuri + "passwordProtect");
                call["passwordProtect"] = passwordProtect;
                // No zip password is shared with the connector, so a protected archive is refused.
                result = fail == null && !passwordProtect && Unpack(UploadPath(fileName));
            }
            else
            {
                return SoapFault(404, String.Format("No such operation: {0}", name));
            }
            if (fail == null)
            {
                call["Result"] = result;
            }
            Record(name, request, call);
            if (fail != null)
            {
                return SoapFault((int?)fail["StatusCode"] ?? 500, (string)fail["Message"]);
            }
            XElement answer = new XElement(Tempuri + name + "Response", new XElement(Tempuri + name + "Result", result));
            return new Reply(200, "text/xml; charset=utf-8", Envelope(answer).ToString(SaveOptions.DisableFormatting));
        }

        /// <summary>
        /// The file's place in the upload folder (its bare name only).
        /// </summary>
        private string UploadPath(string fileName)
        {
            return Path.Combine(uploadFolder, Path.GetFileName(fileName ?? String.Empty));
        }

        /// <summary>
        /// Unpacks the zip into the upload folder, overwriting; false when it is missing, not a
        /// readable zip, or names a place outside the folder.
        /// </summary>
        private bool Unpack(string zipPath)
        {
            string root = Path.GetFullPath(uploadFolder) + Path.DirectorySeparatorChar;
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(zipPath))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        string target = Path.GetFullPath(Path.Combine(root, entry.FullName));
                        if (!target.StartsWith(root))
                        {
                            return false;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        if (entry.Name.Length > 0)
                        {
                            entry.ExtractToFile(target, true);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException)
            {
                Console.WriteLine("    {0}: {1}", zipPath, ex.Message);
                return false;
            }
        }

        private static Reply SoapFault(int statusCode, string message)
        {
            XElement fault = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", message));
            return new Reply(statusCode, "text/xml; charset=utf-8", Envelope(fault).ToString(SaveOptions.DisableFormatting));
        }

        private static XElement Envelope(XElement content)
        {
            return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", content));
        }
    }
}
