// Stand-in for the three outside hosts the connector talks to, served under one loopback HTTP
// prefix (for example http://127.0.0.1:8701/):
//   {prefix}api/...           the connector's cloud web service (REST JSON), StandInServer.Cloud.cs;
//   {prefix}UploadFile.asmx   the SOAP 1.1 upload service, StandInServer.Upload.cs;
//   {prefix}AccountRight/...  the AccountRight Live local API, StandInServer.AccountRight.cs.
// Every answer comes from the state file, the AccountRight data folder or what was received.
// The calls that send something are recorded in memory and appended as JSON lines to
// received.json beside the state file. A console program, also usable in-process by the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    /// <summary>
    /// The stand-in server: construct it, Start it, read what it received, Dispose it.
    /// </summary>
    public partial class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<JObject> received = new List<JObject>();
        private readonly object stateLock = new object();
        private readonly string basePath;
        private readonly string statePath;
        private readonly string arlFolder;
        private readonly string uploadFolder;

        /// <summary>
        /// A server for a loopback prefix such as http://127.0.0.1:8701/. Any of the three paths may
        /// be null when its host is not used: no state file serves an empty state and records in
        /// memory only.
        /// </summary>
        public StandInServer(string prefix, string statePath, string arlFolder, string uploadFolder)
        {
            Prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            Uri uri = new Uri(Prefix);
            if (!uri.IsLoopback)
            {
                throw new ArgumentException(String.Format("The stand-in server listens on loopback only, not on {0}", prefix));
            }
            basePath = uri.AbsolutePath;
            listener.Prefixes.Add(Prefix);
            this.statePath = statePath;
            this.arlFolder = arlFolder;
            this.uploadFolder = uploadFolder;
        }

        /// <summary>
        /// The prefix the server listens on, ending in "/".
        /// </summary>
        public string Prefix { get; }

        /// <summary>
        /// A prefix http://127.0.0.1:{port}/ on a loopback port that is free now.
        /// </summary>
        public static string FreePrefix()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return String.Format("http://127.0.0.1:{0}/", port);
        }

        /// <summary>
        /// Starts listening; each request is answered on a pool thread.
        /// </summary>
        public void Start()
        {
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening.
        /// </summary>
        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>
        /// The calls of the given name received so far, oldest first, each
        /// {"Time","Call","Query","Headers","Body"} as written to received.json.
        /// </summary>
        public JObject[] Received(string call)
        {
            lock (received)
            {
                return received.Where(r => String.Equals((string)r["Call"], call, StringComparison.OrdinalIgnoreCase)).ToArray();
            }
        }

        /// <summary>
        /// mono StandInServer.exe --prefix http://127.0.0.1:8701/ --state state.json --arl arl --uploads uploads
        /// </summary>
        public static int Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i].TrimStart('-').ToLowerInvariant()] = args[i + 1];
            }
            if (!options.ContainsKey("prefix"))
            {
                Console.Error.WriteLine("usage: StandInServer.exe --prefix http://127.0.0.1:8701/ [--state state.json] [--arl folder] [--uploads folder]");
                return 1;
            }
            options.TryGetValue("state", out string state);
            options.TryGetValue("arl", out string arl);
            options.TryGetValue("uploads", out string uploads);
            using (StandInServer server = new StandInServer(options["prefix"], state, arl, uploads))
            {
                server.Start();
                Console.WriteLine("Stand-in server listening on {0}", server.Prefix);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Closed by Dispose.
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = "/" + Uri.UnescapeDataString(request.Url.AbsolutePath).Substring(basePath.Length);
            Reply reply;
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                if (path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase))
                {
                    reply = Cloud(request, path.Substring(5).Trim('/'), body);
                }
                else if (path.Equals("/UploadFile.asmx", StringComparison.OrdinalIgnoreCase))
                {
                    reply = Upload(request, body);
                }
                else if (path.Equals("/AccountRight", StringComparison.OrdinalIgnoreCase) || path.StartsWith("/AccountRight/", StringComparison.OrdinalIgnoreCase))
                {
                    reply = AccountRight(request, path.Substring(13).Trim('/'));
                }
                else
                {
                    reply = Error(404, String.Format("No such path: {0}", path));
                }
            }
            catch (Exception ex)
            {
                reply = Error(500, ex.Message);
            }
            Console.WriteLine("{0:HH:mm:ss} {1} {2} -> {3}", DateTime.Now, request.HttpMethod, request.RawUrl, reply.StatusCode);
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply.Body ?? String.Empty);
                context.Response.StatusCode = reply.StatusCode;
                if (reply.ContentType != null)
                {
                    context.Response.ContentType = reply.ContentType;
                }
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("    reply not sent: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Keeps one received call, in memory and as a line of received.json beside the state file.
        /// </summary>
        private void Record(string call, HttpListenerRequest request, JToken body)
        {
            JObject headers = new JObject();
            foreach (string name in request.Headers.AllKeys.Where(n => n.StartsWith("X-", StringComparison.OrdinalIgnoreCase)))
            {
                headers[name] = request.Headers[name];
            }
            JObject record = new JObject
            {
                ["Time"] = DateTime.Now.ToString("o"),
                ["Call"] = call,
                ["Query"] = request.Url.Query,
                ["Headers"] = headers,
                ["Body"] = body?.DeepClone()
            };
            lock (received)
            {
                received.Add(record);
                if (statePath != null)
                {
                    string file = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(statePath)), "received.json");
                    File.AppendAllText(file, record.ToString(Formatting.None) + Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// The state file as it is now (an empty state when there is none). Callers hold stateLock.
        /// </summary>
        private JObject LoadState()
        {
            return statePath != null && File.Exists(statePath) ? (JObject)ReadJson(File.ReadAllText(statePath)) : new JObject();
        }

        private void SaveState(JObject state)
        {
            File.WriteAllText(statePath, state.ToString(Formatting.Indented));
        }

        /// <summary>
        /// Parses JSON text keeping dates as the strings they were; empty text is a JSON null.
        /// </summary>
        private static JToken ReadJson(string text)
        {
            if (String.IsNullOrWhiteSpace(text))
            {
                return JValue.CreateNull();
            }
            using (JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
            {
                return JToken.ReadFrom(reader);
            }
        }

        /// <summary>
        /// A member looked up by name, ignoring case; null when the object or the member is missing.
        /// </summary>
        private static JToken Member(JToken container, string name)
        {
            return (container as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsNull(JToken token)
        {
            return token == null || token.Type == JTokenType.Null;
        }

        private static Reply Json(JToken value, int statusCode = 200)
        {
            return new Reply(statusCode, "application/json; charset=utf-8", value.ToString(Formatting.None));
        }

        /// <summary>
        /// An error answer: the status code and a body {"StatusCode":n,"Message":"..."}.
        /// </summary>
        private static Reply Error(int statusCode, string message)
        {
            return Json(new JObject { ["StatusCode"] = statusCode, ["Message"] = message }, statusCode);
        }

        /// <summary>
        /// One answer: status code, content type and body (null: none).
        /// </summary>
        private class Reply
        {
            public Reply(int statusCode, string contentType, string body)
            {
                StatusCode = statusCode;
                ContentType = contentType;
                Body = body;
            }

            public int StatusCode { get; }

            public string ContentType { get; }

            public string Body { get; }
        }
    }
}
