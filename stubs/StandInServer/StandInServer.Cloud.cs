// Stand-in for the connector's cloud web service ({prefix}api/...): the REST JSON calls the app
// and the service make, plus the paths chosen once in the README. Answers come from the state file
// (README, "Stand-in server"); every POST is recorded.
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public partial class StandInServer
    {
        private Reply Cloud(HttpListenerRequest request, string call, string text)
        {
            lock (stateLock)
            {
                JObject state = LoadState();
                JToken body = null;
                if (request.HttpMethod == "POST")
                {
                    body = ReadJson(text);
                    Record(call, request, body);
                }
                JToken fail = Member(Member(state, "Fail"), call);
                if (fail != null)
                {
                    return Error((int?)fail["StatusCode"] ?? 500, (string)fail["Message"]);
                }
                switch (call.ToLowerInvariant())
                {
                    case "connectivity/check":
                    case "poll/reset":
                    case "exception/report":
                        return new Reply(200, null, null);
                    case "version/check":
                        return Json(new JObject
                        {
                            ["Status"] = true,
                            ["Message"] = null,
                            ["Version"] = (string)state["Version"] ?? "0.0.0.0",
                            ["Mandatory"] = (bool?)state["VersionMandatory"] ?? false
                        });
                    case "account/access":
                        return Json((bool?)state["Access"] ?? true);
                    case "account/poll/interval":
                        return IsNull(state["PollInterval"]) ? Error(404, "The state has no PollInterval") : Json(state["PollInterval"]);
                    case "organisation/get":
                        return IsNull(state["Organisation"]) ? Result(false, "The state has no Organisation", null) : Result(true, null, state["Organisation"]);
                    case "collection/myob/std/get":
                    case "collection/advanced/get":
                        return Result(true, null, Filter(state["Collections"], "CountryCode", request.QueryString["countryCode"]));
                    case "company/slots":
                        return Result(true, null, state["CompanySlots"] ?? new JArray());
                    case "company/insert":
                        return InsertCompany(state, body as JObject);
                    case "poll/pending":
                        return PendingJobs(state, !"true".Equals(request.QueryString["dryRun"], StringComparison.OrdinalIgnoreCase));
                    case "poll/start":
                    case "poll/complete":
                        return body is JObject ? Result(true, null, body) : Error(400, "The body is no ETL_Desktop");
                    case "extract/tables":
                        JArray tables = Filter(state["ExtractTables"], "SchemaType", request.QueryString["schemaType"]);
                        return Result(true, null, Filter(tables, "CountryCode", request.QueryString["countryCode"]));
                    case "import/schedule":
                        if (!(body is JObject))
                        {
                            return Error(400, "The body is no ETL_Import");
                        }
                        body["ImportID"] = Received("Import/Schedule").Length;
                        return Result(true, null, body);
                }
                return Error(404, String.Format("No such call: {0}", call));
            }
        }

        /// <summary>
        /// Company/Insert: puts the company into its slot, found by CompanyID, else by
        /// OrganisationSerialKey and CompanyCode, else the unused slot numbered CompanyCode.
        /// Answers the company's id (a new one when it had none).
        /// </summary>
        private Reply InsertCompany(JObject state, JObject company)
        {
            if (company == null)
            {
                return Error(400, "The body is no CompanyDefinition");
            }
            JObject[] slots = (state["CompanySlots"] as JArray ?? new JArray()).Children<JObject>().ToArray();
            JObject slot = slots.FirstOrDefault(s => Same(Member(s["Company"], "CompanyID"), company["CompanyID"]))
                ?? slots.FirstOrDefault(s => Same(Member(s["Company"], "OrganisationSerialKey"), company["OrganisationSerialKey"]) && Same(Member(s["Company"], "CompanyCode"), company["CompanyCode"]))
                ?? slots.FirstOrDefault(s => (bool?)s["Used"] != true && Same(s["Slot"], company["CompanyCode"]));
            if (slot == null)
            {
                return Result(false, String.Format("No free company slot for CompanyCode {0}", company["CompanyCode"]), null);
            }
            long id = (long?)company["CompanyID"]
                ?? ((bool?)slot["Used"] == true ? (long?)Member(slot["Company"], "CompanyID") : null)
                ?? slots.Select(s => (long?)Member(s["Company"], "CompanyID") ?? 0).DefaultIfEmpty(0).Max() + 1;
            company["CompanyID"] = id;
            slot["Company"] = company;
            slot["Used"] = true;
            slot["DesktopFile"] = true;
            SaveState(state);
            return Result(true, null, id);
        }

        /// <summary>
        /// Poll/Pending: the jobs not yet collected; when collecting (dryRun=false) they get their
        /// JobCollectedDate, so each is handed out once.
        /// </summary>
        private Reply PendingJobs(JObject state, bool collect)
        {
            JObject[] pending = (state["PendingJobs"] as JArray ?? new JArray()).Children<JObject>().Where(j => IsNull(j["JobCollectedDate"])).ToArray();
            if (collect && pending.Length > 0)
            {
                foreach (JObject job in pending)
                {
                    job["JobCollectedDate"] = DateTime.Now.ToString("s");
                }
                SaveState(state);
            }
            return Result(true, null, new JArray(pending));
        }

        /// <summary>
        /// The items whose field equals the wanted value (ignoring case) or is missing; all items
        /// when no value is wanted.
        /// </summary>
        private static JArray Filter(JToken items, string field, string wanted)
        {
            return new JArray((items ?? new JArray()).Where(i => String.IsNullOrEmpty(wanted) || IsNull(i[field]) || String.Equals((string)i[field], wanted, StringComparison.OrdinalIgnoreCase)));
        }

        private static bool Same(JToken a, JToken b)
        {
            return !IsNull(a) && !IsNull(b) && String.Equals((string)a, (string)b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The WSReturn envelope {"Status","Message","Value"}.
        /// </summary>
        private static Reply Result(bool status, string message, JToken value)
        {
            return Json(new JObject { ["Status"] = status, ["Message"] = message, ["Value"] = value });
        }
    }
}
