// Stand-in for the AccountRight Live local API ({prefix}AccountRight/...): the company-file list,
// the company-file info with its credentials check, and the paged endpoints, all from a folder of
// JSON data (README, "Stand-in server"): {arl}/companyfiles.json and {arl}/{Id}/{Endpoint}.json.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public partial class StandInServer
    {
        /// <summary>
        /// What the real API writes at the start of its NextPageLink, and the client replaces.
        /// </summary>
        private const string ARLLinkBase = "http://localhost:8080/AccountRight";

        private Reply AccountRight(HttpListenerRequest request, string path)
        {
            JArray files = (arlFolder == null ? null : ReadFile(Path.Combine(arlFolder, "companyfiles.json"))) as JArray ?? new JArray();
            if (path.Length == 0)
            {
                return Json(new JArray(files.Children<JObject>().Select(PublicInfo)));
            }
            int slash = path.IndexOf('/');
            string uid = slash < 0 ? path : path.Substring(0, slash);
            string endpoint = slash < 0 ? String.Empty : path.Substring(slash + 1);
            JObject file = files.Children<JObject>().FirstOrDefault(f => String.Equals((string)f["Id"], uid, StringComparison.OrdinalIgnoreCase));
            if (file == null || endpoint.Contains(".."))
            {
                return Error(404, String.Format("No company file {0}", path));
            }
            if (!Authorised(file, request.Headers["x-myobapi-cftoken"]))
            {
                return Error(401, "The company file user name or password is wrong");
            }
            string folder = Path.Combine(arlFolder, (string)file["Id"]);
            if (endpoint.Length == 0)
            {
                string[] data = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories) : new string[0];
                string uri = request.Url.GetLeftPart(UriPartial.Authority) + basePath + "AccountRight/" + (string)file["Id"] + "/";
                return Json(new JObject
                {
                    ["CompanyFile"] = PublicInfo(file),
                    ["Resources"] = new JArray(data.Select(d => uri + d.Substring(folder.Length + 1, d.Length - folder.Length - 6).Replace('\\', '/')))
                });
            }
            JToken fail = Member(file["Fail"], endpoint);
            if (fail != null)
            {
                return Error((int?)fail["StatusCode"] ?? 500, (string)fail["Message"]);
            }
            JToken content = ReadFile(Path.Combine(folder, endpoint.Replace('/', Path.DirectorySeparatorChar) + ".json"));
            if (content is JObject)
            {
                // A single object, such as Company.
                return Json(content);
            }
            JArray items = content as JArray ?? new JArray();
            int skip = Int32.TryParse(request.QueryString["$skip"], out int s) ? s : 0;
            int top = Int32.TryParse(request.QueryString["$top"], out int t) && t > 0 ? t : items.Count;
            string next = skip + top < items.Count ? String.Format("{0}/{1}/{2}?$top={3}&$skip={4}", ARLLinkBase, uid, endpoint, top, skip + top) : null;
            return Json(new JObject
            {
                ["Items"] = new JArray(items.Skip(skip).Take(top)),
                ["NextPageLink"] = next,
                ["Count"] = items.Count
            });
        }

        /// <summary>
        /// The x-myobapi-cftoken header must be Base64(user:password) for the file's UserName
        /// (default Administrator) and Password (default none); no header passes only when the file
        /// has no password.
        /// </summary>
        private static bool Authorised(JObject file, string token)
        {
            string user = (string)file["UserName"] ?? "Administrator";
            string password = (string)file["Password"] ?? String.Empty;
            if (token == null)
            {
                return password.Length == 0;
            }
            string pair;
            try
            {
                pair = Encoding.UTF8.GetString(Convert.FromBase64String(token));
            }
            catch (FormatException)
            {
                return false;
            }
            int colon = pair.IndexOf(':');
            return colon >= 0 && String.Equals(pair.Substring(0, colon), user, StringComparison.OrdinalIgnoreCase) && pair.Substring(colon + 1) == password;
        }

        /// <summary>
        /// A company-file entry as the API shows it: without the stand-in's UserName, Password and
        /// Fail members.
        /// </summary>
        private static JObject PublicInfo(JObject file)
        {
            JObject info = (JObject)file.DeepClone();
            info.Remove("UserName");
            info.Remove("Password");
            info.Remove("Fail");
            return info;
        }

        private static JToken ReadFile(string path)
        {
            return File.Exists(path) ? ReadJson(File.ReadAllText(path)) : null;
        }
    }
}
